/*
 * Defines an asset that lists quests. Each QuestData holds an id, a target count, a completed
 * count, an episode number, a localization key, an icon, a status and a reward list. The defaults
 * are id 1, counts 0 and status Deactive.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "GPScriptables/QuestDetails", fileName = "QuestDetails", order = 2)]
public class QuestDetails : ScriptableObject {
    public List<QuestData> questData;


}

[System.Serializable]
public class QuestData {
    public int id = 1;
    public int count = 0;
    public int completed_Count = 0;
    public int episodeNo = 0;
    public string localized_Id;
    public Sprite icon = null;
    public QuestStatus status = QuestStatus.Deactive;
    public List<RewardDetails> rewardData = new List<RewardDetails>();
    public QuestData()
    {
    }
    /// <summary>
    /// localized_Id is not a parameter here, so it keeps its field value.
    /// </summary>
    public QuestData(int _id,int _count,int _completed_Count, int _episodeNo, Sprite _icon, QuestStatus _status,List<RewardDetails> _rewardData)
    {
        id = _id;
        count = _count;
        completed_Count = _completed_Count;
        episodeNo = _episodeNo;
        icon = _icon;
        status = _status;
        rewardData = _rewardData;
    }
}
