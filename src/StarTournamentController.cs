using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Facebook.MiniJSON;

public class StarTournamentController : TournamentControllerBase<StarTournamentController, StarTournamentTimerController>
{
    public int ScoreMultiplier = 10;

    public StarTournamentController() : base("https://api.tournament.example/games/fruitblast/fb_api/", "Star", "star_", "Star_Tournament")
    {
    }

    protected override void SetApiUrl()
    {
				if (Singleton<IpAddressManager>.Instance.gameUserType != IpAddressManager.GameUser.Live)
		{
            API_URL = "https://api.tournament.example/games-staging/fruitblast/fb_api/";
		}
    }

    protected override int ScoreFor(int score)
    {
        return score * ScoreMultiplier;
    }
}
