/*
 * Checks the settings and account flows of the booted game: reminders on going to the background
 * and the notifications switch, a language choice kept across starts, and the age gate at first
 * start. It also covers the server's email login answers, the review prompt with its feedback
 * form, and the game services sign-in. Screen prefabs are built in code with Node and Add,
 * registered as resources and spawned through StackManager. Boot empties the DynamoDB store, sets
 * age and connection as asked and runs the loading scene. Rows reads a server table back through a
 * scan.
 */
using System.Collections.Generic;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
	/// <summary>
	/// Starts the game (its settings switch server sync on); online = the device has a connection.
	/// The player's age is already known (over 13) unless ageKnown is false.
	/// </summary>
	internal static void Boot(bool online, bool ageKnown = true)
	{
		// The store is emptied first, so rows left by an earlier test cannot answer this test's
		// calls.
		AmazonDynamoDBClient.ResetStore();
		if (ageKnown)
			PlayerPrefs.SetInt("userage", 20);
		// When offline is asked for, reachability is left as it is.
		if (online)
			EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Example.Scenes.Lay("LoadingScene");
		// Six seconds of frames for the loading scene; callers run more where they need later
		// timers.
		EngineLoop.RunSeconds(6f);
	}

	/// <summary>Makes (or finds) the chain of children named by path under root.</summary>
	private static GameObject Node(GameObject root, string path)
	{
		Transform t = root.transform;
		foreach (string name in path.Split('/'))
		{
			// Find looks only at direct children, so the path is resolved one segment at a time.
			// Existing children are reused, so Buttons/btn-rv/Login-Panel and
			// Buttons/btn-rv/Logout-Panel share one Buttons and one btn-rv.
			Transform child = t.Find(name);
			if (child == null)
			{
				child = new GameObject(name).transform;
				// Parented without keeping world position, like the other UI children.
				child.SetParent(t, false);
			}
			t = child;
		}
		return t.gameObject;
	}

	/// <summary>
	/// The component goes on the last node of the path.
	/// </summary>
	private static T Add<T>(GameObject root, string path) where T : Component
	{
		return Node(root, path).AddComponent<T>();
	}

	/// <summary>The settings side panel as its prefab holds it, shown.</summary>
	internal static SettingsScreen LaySettingsPanel()
	{
		GameObject panel = new GameObject("settings-screen-content");
		// Built inactive so SettingsScreen does not wake before its fields are filled. Activating
		// it at the end starts it with every reference set.
		panel.SetActive(false);
		panel.AddComponent<RectTransform>();
		SettingsScreen settings = panel.AddComponent<SettingsScreen>();
		settings.languageFlag = Add<Image>(panel, "Language/flag");
		settings.language_Flag = Add<Image>(panel, "Content/Language/flag");
		settings.txt_appverstion = Add<Text>(panel, "txt-version");
		settings.txt_playerid = Add<Text>(panel, "txt-playerid");
		settings.txt_email = Add<Text>(panel, "txt-email");
		settings.txt_GoogleLogin = Add<Text>(panel, "Buttons/btn-google/Text-title");
		// Each button is the parent of its title text.
		settings.BtnGoogleLogin = settings.txt_GoogleLogin.transform.parent;
		settings.BtnFacebookConnect = Add<Text>(panel, "Buttons/btn-facebook/Text-title").transform.parent;
		Node(panel, "Buttons/btn-facebook/Reward-Panel");
		Node(panel, "Buttons/Support");
		settings.BtnRVConnect = Node(panel, "Buttons/btn-rv/Login-Panel").transform.parent;
		Node(panel, "Buttons/btn-rv/Logout-Panel");
		// The container is btn-notification, the checkmark's grandparent. The test finds
		// Image-icon-1/img-checkmark under it again.
		settings.notificationContainer = Node(panel, "Buttons/btn-notification/Image-icon-1/img-checkmark").transform.parent.parent.gameObject;
		panel.SetActive(true);
		return settings;
	}

	[Fact]
	public void GoingToTheBackgroundSetsTheRemindersUnlessNotificationsAreTurnedOffInSettings()
	{
		Boot(online: false);
		EngineLoop.RunSeconds(5f); // the game ignores going to the background in its first 10 s
		LifeController.Instance.ReduceLife(1);
		SettingsScreen settings = LaySettingsPanel();
		Transform notifications = settings.notificationContainer.transform;
		// Notifications start on, so the checkmark is shown.
		Assert.True(notifications.Find("Image-icon-1/img-checkmark").gameObject.activeSelf);

		// A pause with notifications on writes DayChangeNotification. The key is deleted after the
		// resume, so the second pause starts with it absent.
		EngineLoop.SendApplicationPause(true);
		Assert.True(PlayerPrefs.HasKey("DayChangeNotification"));
		EngineLoop.SendApplicationPause(false);
		PlayerPrefs.DeleteKey("DayChangeNotification");

		// Pressing the switch turns notifications off. notificationsEnabled becomes 0 (read with a
		// default of 1), the checkmark hides, and the next pause writes no reminder key.
		settings.OnNotificationPressed(notifications);
		EngineLoop.RunSeconds(1f);
		EngineLoop.SendApplicationPause(true);

		Assert.Equal(0, PlayerPrefs.GetInt("notificationsEnabled", 1));
		Assert.False(notifications.Find("Image-icon-1/img-checkmark").gameObject.activeSelf);
		Assert.False(PlayerPrefs.HasKey("DayChangeNotification"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ChoosingALanguageChangesTheTextsAndIsKeptForTheNextStart()
	{
		// French must be listed as available, and given its text file, before boot.
		SetFrenchAvailable();
		EngineLoop.SetResource("SelectLanguage", SelectLanguagePrefab());
		Boot(online: false);
		// A label bound to txtContinue, which must follow the language change without being
		// rebuilt.
		Text label = Add<Text>(new GameObject("Label"), "txt");
		label.gameObject.AddComponent<LocaleText_uGUI>().txtID = "txtContinue";
		GameObject screen = StackManager.Instance.SpawnUIScreen("SelectLanguage", false, 1.0f, true);
		EngineLoop.RunSeconds(1.5f);

		Button french = screen.GetComponent<SelectLanguage>().languagePanel.Find("French").GetComponent<Button>();
		screen.GetComponent<SelectLanguage>().OnLanguageSelected(french);

		Assert.Equal("Continuer", label.text);
		Assert.Equal("French", PlayerPrefs.GetString("CurrentLanguage"));
		EngineLoop.Reset();
		// After the reset, French is registered again, so the CurrentLanguage stored by the first
		// run can select it at boot.
		SetFrenchAvailable();
		Boot(online: false);
		Assert.Equal("Continuer", LocaleManager.Instance.GetTextFromID("txtContinue"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnAgeOfThirteenOrUnderEnteredAtTheFirstStartTurnsServerSyncAndAdsOff()
	{
		// With the age unknown, boot puts EnterAge on top of the stack, so its prefab is
		// registered beforehand.
		EngineLoop.SetResource("EnterAge", EnterAgePrefab());
		Boot(online: true, ageKnown: false);
		EnterAge popup = StackManager.Instance.PeekScreen().GetComponent<EnterAge>();
		// Sync is on before the age is given.
		Assert.True(Constants.AWSSync);

		// Each digit is taken from the pressed object's name: 1 then 3 makes 13, an age that turns
		// sync and ads off.
		popup.NumberPressed(new GameObject("1").transform);
		popup.NumberPressed(new GameObject("3").transform);
		popup.OKPressed(popup.btnOk.transform);
		EngineLoop.RunSeconds(1.5f);

		Assert.Equal(13, PlayerPrefs.GetInt("userage"));
		Assert.False(Constants.isAgeAbove13);
		Assert.False(Constants.AWSSync);
		Assert.False(Constants.isAdMobAdsEnable);
		Assert.Equal("MainMenu", StackManager.Instance.PeekScreen().name);
		Assert.Empty(Errors);
	}

	private static GameObject EnterAgePrefab()
	{
		GameObject prefab = new GameObject("EnterAge");
		prefab.SetActive(false);
		prefab.AddComponent<RectTransform>();
		EnterAge enterAge = prefab.AddComponent<EnterAge>();
		enterAge.inputField = Add<Text>(prefab, "Input");
		enterAge.imgBlink = Node(prefab, "Input/blink");
		enterAge.btnOk = Add<Image>(prefab, "btn-ok");
		Add<Text>(prefab, "btn-ok/txt_ok").gameObject.AddComponent<Outline>();
		return prefab;
	}

	[Fact]
	public void AnEmailAccountIsStoredUnverifiedAndRefusesLoginUntilVerified()
	{
		Boot(online: true);
		DataBaseManager server = DataBaseManager.Instance;
		// Every answer raised through the static OnRVLoginResponse is collected in order. The
		// handler is removed before the asserts so later tests do not feed this list.
		List<DataBaseManager.UserCustomLoginResponse> answers = new List<DataBaseManager.UserCustomLoginResponse>();
		System.Action<DataBaseManager.UserCustomLoginResponse> listen = answers.Add;
		DataBaseManager.OnRVLoginResponse += listen;

		// Stores the account unverified. Its own answer is cleared, so only the four answers that
		// follow are compared.
		server.CheckIfEmailExists("player@example.com", "secret");
		EngineLoop.RunSeconds(1f);
		answers.Clear();
		server.GetUserDataWithEmail("player@example.com", "wrong");
		EngineLoop.RunSeconds(1f);
		server.GetUserDataWithEmail("player@example.com", "secret");
		EngineLoop.RunSeconds(1f);
		// The password reset also answers VerificationNotDone, because the account is still
		// unverified.
		server.ForgotUserPassword("player@example.com");
		EngineLoop.RunSeconds(1f);
		server.GetUserDataWithEmail("someone@example.com", "secret");
		EngineLoop.RunSeconds(1f);
		DataBaseManager.OnRVLoginResponse -= listen;

		Assert.Equal(new[]
		{
			DataBaseManager.UserCustomLoginResponse.WrongPassword,
			DataBaseManager.UserCustomLoginResponse.VerificationNotDone,
			DataBaseManager.UserCustomLoginResponse.VerificationNotDone,
			DataBaseManager.UserCustomLoginResponse.UserNotExists
		}, answers);
		// No login succeeded, so the profile's email stays NA.
		Assert.Equal("NA", UserProfile.UserEmailId);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SayingYesToTheReviewPromptMarksTheGameRated()
	{
		// Screen gives a bare inactive prefab holding only the named component.
		EngineLoop.SetResource("ReviewGame", Screen<ReviewScreen>("ReviewGame"));
		Boot(online: false);
		GameObject prompt = StackManager.Instance.SpawnUIScreen("ReviewGame", false, true);
		EngineLoop.RunSeconds(1.5f);

		prompt.GetComponent<ReviewScreen>().OnYesClick(null);
		EngineLoop.RunSeconds(1f);

		Assert.Equal(1, PlayerPrefs.GetInt("RateUsDone"));
		Assert.Equal("MainMenu", StackManager.Instance.PeekScreen().name);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AFeedbackMessageIsStoredForThePlayerOnTheServer()
	{
		GameObject feedbackPrefab = Screen<ReviewFeedbackScreen>("ReviewFeedback");
		ReviewFeedbackScreen form = feedbackPrefab.GetComponent<ReviewFeedbackScreen>();
		form.SubmissionText = Add<InputField>(feedbackPrefab, "Input");
		form.OkButton = Add<Button>(feedbackPrefab, "btn-ok");
		form.OkButton.gameObject.AddComponent<Image>();
		EngineLoop.SetResource("ReviewGame", Screen<ReviewScreen>("ReviewGame"));
		EngineLoop.SetResource("ReviewFeedback", feedbackPrefab);
		Boot(online: true);
		GameObject prompt = StackManager.Instance.SpawnUIScreen("ReviewGame", false, true);
		EngineLoop.RunSeconds(1.5f);

		// Saying no puts the feedback form on top of the stack.
		prompt.GetComponent<ReviewScreen>().OnNoClick(null);
		EngineLoop.RunSeconds(1.5f);
		ReviewFeedbackScreen feedback = StackManager.Instance.PeekScreen().GetComponent<ReviewFeedbackScreen>();
		feedback.SubmissionText.text = "More levels please";
		feedback.OnYesClick(null);
		EngineLoop.RunSeconds(1f);

		// Exactly one row, holding the comment and the player's unique id.
		Dictionary<string, AttributeValue> row = Assert.Single(Rows("fb_feedbackdata"));
		Assert.Equal("More levels please", row["Comment"].S);
		Assert.Equal(UserProfile.uniqueId, row["Unique_Id"].S);
		Assert.Equal("MainMenu", StackManager.Instance.PeekScreen().name);
		Assert.Empty(Errors);
	}

	/// <summary>
	/// An inactive prefab with a RectTransform and one component of type T, for screens whose
	/// fields the test fills as needed.
	/// </summary>
	private static GameObject Screen<T>(string name) where T : Component
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		prefab.AddComponent<RectTransform>();
		prefab.AddComponent<T>();
		return prefab;
	}

	/// <summary>The items a table of the server holds, as the SDK's scan gives them.</summary>
	internal static List<Dictionary<string, AttributeValue>> Rows(string table)
	{
		List<Dictionary<string, AttributeValue>> rows = null;
		// The scan answers through a callback, and two frames are run before rows is read. If no
		// answer came, rows is still null.
		new AmazonDynamoDBClient(null, null).ScanAsync(new ScanRequest { TableName = table }, r => rows = r.Response.Items);
		EngineLoop.RunFrames(2);
		return rows;
	}

	private static void SetFrenchAvailable()
	{
		// Two available locales. Each locale's file attribute names its text resource, so French
		// texts come from Localization/fr.
		EngineLoop.SetResource("Localization/Locales", new TextAsset("<Locales>"
			+ "<Locale languageName=\"English\" languageLocale=\"EN\" languageTitle=\"English\" isAvailable=\"true\" file=\"en\" />"
			+ "<Locale languageName=\"French\" languageLocale=\"FR\" languageTitle=\"Français\" isAvailable=\"true\" file=\"fr\" /></Locales>"));
		EngineLoop.SetResource("Localization/fr", new TextAsset("<Texts><Text id=\"txtContinue\">Continuer</Text></Texts>"));
	}

	private static GameObject SelectLanguagePrefab()
	{
		GameObject prefab = new GameObject("SelectLanguage");
		prefab.SetActive(false);
		prefab.AddComponent<RectTransform>();
		SelectLanguage select = prefab.AddComponent<SelectLanguage>();
		Add<ScrollRect>(prefab, "Scroll");
		select.languagePanel = Node(prefab, "Scroll/Languages").transform;
		GameObject row = Node(prefab, "Row");
		row.AddComponent<RectTransform>();
		row.AddComponent<Button>();
		Add<Image>(row, "Image-icon");
		Add<Text>(row, "Text-LangName");
		Add<Toggle>(row, "Toggle");
		// The language row is an inactive template. The test later finds a row named French under
		// languagePanel.
		row.SetActive(false);
		select.langaugeButtonTemplate = row.transform;
		prefab.SetActive(true);
		return prefab;
	}

	[Fact]
	public void TheFirstOnlineStartAsksTheGameServicesToSignInAndKeepsTheirRefusal()
	{
		// A stored successful sign-in is set, yet after the first online start it reads 0 and the
		// user is not signed in, while AuthenticateGameServicesCalled is 1.
		PlayerPrefs.SetInt("isGPGSSucessfully", 1);
		EngineLoop.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		Example.Scenes.Lay("LoadingScene");
		EngineLoop.RunSeconds(1f);

		Assert.Equal(1, PlayerPrefs.GetInt("AuthenticateGameServicesCalled"));
		Assert.True(GameServices.Instance.AuthenticationCalled);
		Assert.Equal(0, PlayerPrefs.GetInt("isGPGSSucessfully"));
		Assert.False(GameServices.Instance.IsuserSignedIn());
	}
}
