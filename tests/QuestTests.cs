/*
 * Checks quest progress, which is kept in QuestDetails.xml and compared with the quest table in
 * the DynamoDB store. The first test seeds both, boots, fetches the server's quest data and counts
 * one step. It then boots again to read what was saved: a completed count that reaches the
 * server's count of 3 marks the quest finished with its coin reward. The second test shows that a
 * first load finishes the quests of levels the player has passed.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Amazon;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using UnityEngine;
using Xunit;

public class QuestTests : GameTest
{
	/// <summary>Starts the game online, as a build whose settings switch quests on too.</summary>
	static void BootWithQuests()
	{
		// The flag is switched by plain text replacement, so it takes effect only if the resource
		// holds exactly that attribute text.
		string settings = Resources.Load<TextAsset>("Settings/KeyManager").text;
		EngineLoop.SetResource("Settings/KeyManager", new TextAsset(settings.Replace("\"showQuest\" value=\"false\"", "\"showQuest\" value=\"true\"")));
		// The connection and an age over 13 are set before the loading scene is laid, so the boot
		// sees them.
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		PlayerPrefs.SetInt("userage", 20);
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(3f);
		UserProfile.instance.LoadQuestDetails();
	}

	[Fact]
	public void AQuestWhoseCompletedCountReachesTheServersCountIsFinishedAndSaved()
	{
		// An active quest two steps done, kept from an earlier session; the server's quest table asks 3.
		XMLParser.SaveXML(XDocument.Parse("<Resources><Quest Id=\"4\" Count=\"0\" Completed_Count=\"2\" EpisodeNo=\"2\" Status=\"Active\"/></Resources>"), "QuestDetails.xml", true);
		AmazonDynamoDBClient.ResetStore();
		// Count 3 is the target. The saved quest's Completed_Count of 2 is one short of it.
		new AmazonDynamoDBClient(null, RegionEndpoint.USWest2).BatchWriteItemAsync(new Dictionary<string, List<WriteRequest>> { { "gp_quest_details", new List<WriteRequest> {
			new WriteRequest { PutRequest = new PutRequest { Item = new Dictionary<string, AttributeValue> {
				{ "QuestId", new AttributeValue { N = "4" } }, { "Count", new AttributeValue { N = "3" } }, { "Coin", new AttributeValue { N = "100" } } } } } } } }, null);
		BootWithQuests();
		Singleton<DataBaseManager>.Instance.GetQuestData();
		EngineLoop.RunSeconds(1f);

		// The third step: the completed count goes from 2 to 3, equal to the server's Count.
		UserProfile.instance.questDetails_completed_count(4);

		// A reset and a second boot read the quest back from the saved file, so the asserts see
		// what was stored, not what was held in memory.
		EngineLoop.Reset();
		BootWithQuests();
		QuestData quest = UserProfile.QuestDetails.Find(q => q.id == 4);
		Assert.Equal(QuestStatus.Finished, quest.status);
		Assert.Equal(3, quest.completed_Count);
		Assert.Equal(3, quest.count);
		Assert.Equal(GameRewardType.Coin, quest.rewardData[0].Id);
		Assert.Equal(100, quest.rewardData[0].Value);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheFirstQuestLoadFinishesEveryQuestOfTheEpisodesThePlayerHasPassed()
	{
		// Quests 1 to 3 belong to the first 40 levels; this player is at level 45 when quests first load.
		XMLParser.SaveXML(XDocument.Parse("<Resources>"
			+ "<Quest Id=\"1\" Count=\"3\" Completed_Count=\"0\" EpisodeNo=\"1\" Status=\"Deactive\"/>"
			+ "<Quest Id=\"2\" Count=\"3\" Completed_Count=\"0\" EpisodeNo=\"1\" Status=\"Deactive\"/>"
			+ "<Quest Id=\"3\" Count=\"3\" Completed_Count=\"0\" EpisodeNo=\"1\" Status=\"Deactive\"/>"
			+ "</Resources>"), "QuestDetails.xml", true);
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(3f);
		// Level 45 is past the first 40 levels. It is set after boot and before the first quest
		// load, which is the call that finishes the three quests.
		UserProfile.SetLastUnlokedLevel(45);

		UserProfile.instance.LoadQuestDetails();

		Assert.Equal(3, UserProfile.QuestDetails.Count);
		Assert.All(UserProfile.QuestDetails, quest => Assert.Equal(QuestStatus.Finished, quest.status));
		Assert.Empty(Errors);
	}
}
