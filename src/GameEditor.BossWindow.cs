using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif


public partial class GameEditor : MonoBehaviour {

	void BossWindow (int bossId )
	{
		bool temp;
			if (bossId == 1) {
				BossAttackProb = GUI.Toggle (new Rect (10, 5, 170, 20), BossAttackProb, "Boss Attack Probablity");
				if(BossAttackProb)
				{
					scrollPosition3 = GUI.BeginScrollView (new Rect (10, 30, 240, 230), scrollPosition3,
						new Rect (0, 0, 150, 470)); 
					float xpos = 0;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/boss_box_1", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/boss_box_2", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_2", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_2", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_2", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_2", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Health_4", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Licorice", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/Licorice2", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/fourLayer", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/threeLayer", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/twoLayer", typeof(Texture2D)) as Texture2D);
					xpos+=25;

					GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/oneLayer", typeof(Texture2D)) as Texture2D);
					xpos+=25;



					xpos=0;
					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [31], "boss_box_1");
					boss1AttacksList [31] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [31] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [31], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [32], "boss_box_2");
					boss1AttacksList [32] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [32] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [32], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [3], "2s-0j-c");
					boss1AttacksList [3] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [3] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [3], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [4], "1s-2j-c");
					boss1AttacksList [4] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [4] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [4], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [5], "1s-1j-c");
					boss1AttacksList [5] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [5] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [5], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [6], "1s-0j-c");
					boss1AttacksList [6] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [6] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [6], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [7], "2s-2j-e");
					boss1AttacksList [7] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [7] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [7], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [8], "2s-1j-e");
					boss1AttacksList [8] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [8] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [8], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [9], "2s-0j-e");
					boss1AttacksList [9] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [9] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [9], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [10], "1s-2j-e");
					boss1AttacksList [10] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
                        boss1AttacksListProb [10] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [10], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [11], "1s-1j-e");
					boss1AttacksList [11] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [11] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [11], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [12], "1s-0j-e");
					boss1AttacksList [12] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [12] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [12], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [20], "Shell");
					boss1AttacksList [20] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [20] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [20], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [21], "Shell_2");
					boss1AttacksList [21] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [21] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [21], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [24], "4th Layer");
					boss1AttacksList [24] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [24] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [24], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [25], "3rd Layer");
					boss1AttacksList [25] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [25] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [25], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [26], "2nd Layer");
					boss1AttacksList [26] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [26] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [26], 3);
					}
					xpos+=25;

					temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss1AttacksList [27], "1st Layer");
					boss1AttacksList [27] = temp;
					if (temp) {
						GUI.Label (new Rect (130, xpos, 30, 20), "Prob");
						boss1AttacksListProb [27] = GUI.TextField (new Rect (165, xpos, 25, 20), boss1AttacksListProb [27], 3);
					}
					xpos+=25;

					GUI.EndScrollView (); 

					GUI.Label (new Rect (10, 270, 160, 20), "Attack interval");
					bossAttackInterval = GUI.TextField (new Rect (100, 270, 50, 20), bossAttackInterval, 3);


				}

				BossAttackCandyHealth = GUI.Toggle (new Rect (310, 0, 170, 20), BossAttackCandyHealth, "Boss Health Reduce Count");
				if(BossAttackCandyHealth)
				{
					temp = GUI.Toggle (new Rect (310, 30, 80, 20), ColorToDisplayForBoss [1], "Blue");
					ColorToDisplayForBoss [1] = temp;
					if(temp)
					{ColorToDisplayProbForBoss [1] = GUI.TextField(new Rect(400,30,30,20),ColorToDisplayProbForBoss [1],2);	}

					temp = GUI.Toggle (new Rect (310, 55, 80, 20), ColorToDisplayForBoss [2], "Orange");
					ColorToDisplayForBoss [2] = temp;
					if(temp)
					{ColorToDisplayProbForBoss [2] = GUI.TextField(new Rect(400,55,30,20),ColorToDisplayProbForBoss [2],2);	}

					temp = GUI.Toggle (new Rect (310, 80, 80, 20), ColorToDisplayForBoss [3], "Chocolate");
					ColorToDisplayForBoss [3] = temp;
					if(temp)
					{ColorToDisplayProbForBoss [3] = GUI.TextField(new Rect(400,80,30,20),ColorToDisplayProbForBoss [3],2);	}

					temp = GUI.Toggle (new Rect (310, 105, 80, 20), ColorToDisplayForBoss [4], "Yellow");
					ColorToDisplayForBoss [4] = temp;
					if(temp)
					{ColorToDisplayProbForBoss [4] = GUI.TextField(new Rect(400,105,30,20),ColorToDisplayProbForBoss [4],2);	}

					temp = GUI.Toggle (new Rect (310, 130, 80, 20), ColorToDisplayForBoss [5], "Green");
					ColorToDisplayForBoss [5] = temp;
					if(temp)
					{ColorToDisplayProbForBoss [5] = GUI.TextField(new Rect(400,130,30,20),ColorToDisplayProbForBoss [5],2);	}

					temp = GUI.Toggle (new Rect (310, 155, 80, 20), ColorToDisplayForBoss [6], "Red");
					ColorToDisplayForBoss [6] = temp;
					if(temp)
					{ColorToDisplayProbForBoss [6] = GUI.TextField(new Rect(400,155,30,20),ColorToDisplayProbForBoss [6],2);	}

					temp = GUI.Toggle (new Rect (310, 180, 80, 20), ColorToDisplayForBoss [7], "Pink");
					ColorToDisplayForBoss [7] = temp;
					if(temp)
					{ColorToDisplayProbForBoss [7] = GUI.TextField(new Rect(400,180,30,20),ColorToDisplayProbForBoss [7],2);	}




				}
		}

		if (bossId == 2) {
			BossAttackProb = GUI.Toggle (new Rect (10, 5, 170, 20), BossAttackProb, "Boss Attack Probablity");
			if(BossAttackProb)
			{
				scrollPosition3 = GUI.BeginScrollView (new Rect (10, 30, 240, 230), scrollPosition3,
					new Rect (0, 0, 150, 400)); 
				float xpos = 0;

				GUI.DrawTexture (new Rect (100, xpos, 20, 20), Resources.Load ("ImagesForCreator/WiredBlock", typeof(Texture2D)) as Texture2D);
				xpos+=25;

				GUI.DrawTexture (new Rect (100, xpos, 20, 20), Resources.Load ("ImagesForCreator/layer_5", typeof(Texture2D)) as Texture2D);
				xpos+=25;

				xpos=0;
                boss2AttacksList[30] = false;
				temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss2AttacksList [15], "W-0j-C");
				boss2AttacksList [15] = temp;
				if (temp) {
					GUI.Label (new Rect (130, xpos, 30, 20), "Count");
					boss2AttacksListProb [15] = GUI.TextField (new Rect (175, xpos, 25, 20), boss2AttacksListProb [15], 3);
				}
				xpos+=25;

				temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss2AttacksList [33], "Layer_5");
				boss2AttacksList [33] = temp;
				if (temp) {
					GUI.Label (new Rect (130, xpos, 30, 20), "Count");
					boss2AttacksListProb [33] = GUI.TextField (new Rect (175, xpos, 25, 20), boss2AttacksListProb [33], 3);
				}
				xpos+=25;

				GUI.EndScrollView (); 

				GUI.Label (new Rect (10, 270, 160, 20), "Attack interval");
				bossAttackInterval = GUI.TextField (new Rect (100, 270, 50, 20), bossAttackInterval, 3);

			}

			BossAttackCandyHealth = GUI.Toggle (new Rect (310, 0, 170, 20), BossAttackCandyHealth, "Boss Health Reduce Count");
			if(BossAttackCandyHealth)
			{
				temp = GUI.Toggle (new Rect (310, 30, 80, 20), ColorToDisplayForBoss [1], "Blue");
				ColorToDisplayForBoss [1] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [1] = GUI.TextField(new Rect(400,30,30,20),ColorToDisplayProbForBoss [1],2);	}

				temp = GUI.Toggle (new Rect (310, 55, 80, 20), ColorToDisplayForBoss [2], "Orange");
				ColorToDisplayForBoss [2] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [2] = GUI.TextField(new Rect(400,55,30,20),ColorToDisplayProbForBoss [2],2);	}

				temp = GUI.Toggle (new Rect (310, 80, 80, 20), ColorToDisplayForBoss [3], "Chocolate");
				ColorToDisplayForBoss [3] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [3] = GUI.TextField(new Rect(400,80,30,20),ColorToDisplayProbForBoss [3],2);	}

				temp = GUI.Toggle (new Rect (310, 105, 80, 20), ColorToDisplayForBoss [4], "Yellow");
				ColorToDisplayForBoss [4] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [4] = GUI.TextField(new Rect(400,105,30,20),ColorToDisplayProbForBoss [4],2);	}

				temp = GUI.Toggle (new Rect (310, 130, 80, 20), ColorToDisplayForBoss [5], "Green");
				ColorToDisplayForBoss [5] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [5] = GUI.TextField(new Rect(400,130,30,20),ColorToDisplayProbForBoss [5],2);	}

				temp = GUI.Toggle (new Rect (310, 155, 80, 20), ColorToDisplayForBoss [6], "Red");
				ColorToDisplayForBoss [6] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [6] = GUI.TextField(new Rect(400,155,30,20),ColorToDisplayProbForBoss [6],2);	}

				temp = GUI.Toggle (new Rect (310, 180, 80, 20), ColorToDisplayForBoss [7], "Pink");
				ColorToDisplayForBoss [7] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [7] = GUI.TextField(new Rect(400,180,30,20),ColorToDisplayProbForBoss [7],2);	}




			}
		}

		if (bossId == 3) {
			BossAttackProb = GUI.Toggle (new Rect (10, 5, 170, 20), BossAttackProb, "Boss Attack Probablity");
			if(BossAttackProb)
			{
				scrollPosition3 = GUI.BeginScrollView (new Rect (10, 30, 240, 230), scrollPosition3,
					new Rect (0, 0, 150, 400)); 
				float xpos = 0;

				GUI.DrawTexture (new Rect (110, xpos, 20, 20), Resources.Load ("ImagesForCreator/chocolate", typeof(Texture2D)) as Texture2D);
				xpos+=25;

				xpos=0;
				temp = GUI.Toggle (new Rect (0, xpos, 120, 20), boss3AttacksList [29], "chocolate");
				boss3AttacksList [29] = temp;
				if (temp) {
					GUI.Label (new Rect (130, xpos, 30, 20), "Count");
					boss3AttacksListProb [29] = GUI.TextField (new Rect (165, xpos, 25, 20), boss3AttacksListProb [29], 3);
				}
				xpos+=25;

				GUI.EndScrollView (); 

				GUI.Label (new Rect (10, 270, 160, 20), "Attack interval");
				bossAttackInterval = GUI.TextField (new Rect (100, 270, 50, 20), bossAttackInterval, 3);

			}

			BossAttackCandyHealth = GUI.Toggle (new Rect (310, 0, 170, 20), BossAttackCandyHealth, "Boss Health Reduce Count");
			if(BossAttackCandyHealth)
			{
				temp = GUI.Toggle (new Rect (310, 30, 80, 20), ColorToDisplayForBoss [1], "Blue");
				ColorToDisplayForBoss [1] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [1] = GUI.TextField(new Rect(400,30,30,20),ColorToDisplayProbForBoss [1],2);	}

				temp = GUI.Toggle (new Rect (310, 55, 80, 20), ColorToDisplayForBoss [2], "Orange");
				ColorToDisplayForBoss [2] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [2] = GUI.TextField(new Rect(400,55,30,20),ColorToDisplayProbForBoss [2],2);	}

				temp = GUI.Toggle (new Rect (310, 80, 80, 20), ColorToDisplayForBoss [3], "Chocolate");
				ColorToDisplayForBoss [3] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [3] = GUI.TextField(new Rect(400,80,30,20),ColorToDisplayProbForBoss [3],2);	}

				temp = GUI.Toggle (new Rect (310, 105, 80, 20), ColorToDisplayForBoss [4], "Yellow");
				ColorToDisplayForBoss [4] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [4] = GUI.TextField(new Rect(400,105,30,20),ColorToDisplayProbForBoss [4],2);	}

				temp = GUI.Toggle (new Rect (310, 130, 80, 20), ColorToDisplayForBoss [5], "Green");
				ColorToDisplayForBoss [5] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [5] = GUI.TextField(new Rect(400,130,30,20),ColorToDisplayProbForBoss [5],2);	}

				temp = GUI.Toggle (new Rect (310, 155, 80, 20), ColorToDisplayForBoss [6], "Red");
				ColorToDisplayForBoss [6] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [6] = GUI.TextField(new Rect(400,155,30,20),ColorToDisplayProbForBoss [6],2);	}

				temp = GUI.Toggle (new Rect (310, 180, 80, 20), ColorToDisplayForBoss [7], "Pink");
				ColorToDisplayForBoss [7] = temp;
				if(temp)
				{ColorToDisplayProbForBoss [7] = GUI.TextField(new Rect(400,180,30,20),ColorToDisplayProbForBoss [7],2);	}




			}
		}
			if (GUI.Button (new Rect (340, 285, 80, 20), "Back")) {
				attackScreen = true;
				objectiveScreen = false;
				boss1Screen = false;
				boss2Screen = false;
				boss3Screen = false;

			}
	}
}
