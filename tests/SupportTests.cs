/*
 * Tests sending a support message. The SupportScreen and CommonPopup prefabs are built with their
 * inputs wired, and the game boots online. A blank message is sent first, then a real one. The
 * blank one must bring up the empty-message popup and store nothing. The real one must write one
 * row to fb_supportdata with the saved email, chosen type and text, and close the form.
 */
using System.Collections.Generic;
using Amazon.DynamoDBv2.Model;
using LannoLin.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SupportTests : GameTest
{
	/// <summary>
	/// Creates a named child under parent, keeping its local transform, and returns the component
	/// of type T added to it.
	/// </summary>
	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent.transform, false);
		return child.AddComponent<T>();
	}

	[Fact]
	public void ASupportMessageIsStoredWithThePlayersEmailAndTypeAndAnEmptyOneIsRefused()
	{
		GameObject form = GiftEventTests.Prefab<SupportScreen>("SupportScreen");
		SupportScreen support = form.GetComponent<SupportScreen>();
		support.EmailText = Child<InputField>(form, "Input-email");
		support.QueryType = Child<Dropdown>(form, "Dropdown-type");
		// The Dropdown's value starts at 0, so the query type stored is "Payment".
		support.QueryType.options = new List<Dropdown.OptionData> { new Dropdown.OptionData("Payment"), new Dropdown.OptionData("Other") };
		support.MessageText = Child<InputField>(form, "Input-message");
		GameObject message = GiftEventTests.Prefab<CommonPopup>("CommonPopup");
		message.GetComponent<CommonPopup>().txtTitle = Child<Text>(message, "txt-title");
		message.GetComponent<CommonPopup>().txtContent = Child<Text>(message, "txt-content");
		PlayerPrefs.SetString("UserEmailId", "player@example.com");
		SettingsTests.Boot(online: true);
		support = StackManager.Instance.SpawnUIScreen("SupportScreen", false, 0.4f, true).GetComponent<SupportScreen>();
		EngineLoop.RunSeconds(1f);

		// A whitespace-only message counts as empty.
		support.MessageText.text = "  ";
		support.OnSendClick(null);
		EngineLoop.RunSeconds(1f);
		Assert.Equal(LocaleManager.Instance.GetTextFromID("msg_support_empty"), StackManager.Instance.PeekScreen().GetComponent<CommonPopup>().txtContent.text);
		// Back closes the empty-message popup before the second send.
		StackManager.Instance.OnBackButtonPressed(true);
		EngineLoop.RunSeconds(1f);

		support.MessageText.text = "Coins missing";
		support.OnSendClick(null);
		EngineLoop.RunSeconds(2f);
		UserProfile.UserEmailId = "NA";

		// Assert.Single requires exactly one row, which also shows that the blank message wrote
		// none.
		Dictionary<string, AttributeValue> row = Assert.Single(SettingsTests.Rows("fb_supportdata"));
		Assert.Equal("player@example.com", row["Email"].S);
		Assert.Equal("Payment", row["QueryType"].S);
		Assert.Equal("Coins missing", row["Comment"].S);
		Assert.Equal(LocaleManager.Instance.GetTextFromID("msg_support_sent"), StackManager.Instance.PeekScreen().GetComponent<CommonPopup>().txtContent.text);
		Assert.DoesNotContain(StackManager.Instance.GameWindowStack, screen => screen.name == "SupportScreen");
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}
}
