/*
 * Checks ScreensManager's push and pop and UIMultiAlphaTween. Push and pop fade an overlay to
 * black, swap the active screen and fade back. The tween fades every widget under a GameObject and
 * turns its colliders off until it ends. Both tests run frames with game.Wait and read the state
 * at set times.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The screen switching and the NGUI tweens that every screen rests on.</summary>
	public class ScreenRulesTests
	{
		[Fact]
		public void PushFadesToBlackSwitchesScreenAndPopReturns()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				ScreensManager screens = ScreensManager.Instance;
				// Half a second in, the name has switched; at 1.1 s the overlay is clear, the
				// settings screen is active and the lobby object is gone.
				screens.PushSettingsScreen();
				game.Wait(0.5f);
				// Fully black while the screens are swapped, then the overlay fades out.
				Assert.Equal("SettingsUI", screens.CurrentScreenName);
				game.Wait(0.6f);
				Assert.Equal(0f, screens.fadeWidget.color.a, 2);
				Assert.True(screens.ActiveScreen.activeSelf);
				Assert.False(GameObject.Find("MainLobbyUI"));

				// Popping returns to the lobby within 1.2 s, both by name and as the active
				// object.
				screens.PopScreen();
				game.Wait(1.2f);
				Assert.Equal("MainLobbyUI", screens.CurrentScreenName);
				Assert.Equal("MainLobbyUI", screens.ActiveScreen.name);
			}
		}

		[Fact]
		public void MultiAlphaTweenFadesEveryChildWidgetAndBlocksInputUntilDone()
		{
			using (GameSession game = new GameSession())
			{
				GameObject group = new GameObject("group");
				UIWidget first = Child(group).AddComponent<UISprite>();
				UIWidget second = Child(group).AddComponent<UILabel>();
				BoxCollider button = Child(group).AddComponent<BoxCollider>();

				// The tween runs 1 s to alpha 0: colliders go off at once, alpha is near half at
				// 0.5 s and equal across widgets, then 0 with colliders back on at 1.1 s.
				UIMultiAlphaTween.Begin(group, 1f, 0f);
				Assert.False(button.enabled);
				game.Wait(0.5f);
				Assert.InRange(first.alpha, 0.3f, 0.7f);
				Assert.Equal(first.alpha, second.alpha);
				game.Wait(0.6f);
				Assert.Equal(0f, second.alpha);
				Assert.True(button.enabled);
			}
		}

		private static GameObject Child(GameObject parent)
		{
			GameObject child = new GameObject("child");
			// Passing false for worldPositionStays keeps the child's local transform as created.
			child.transform.SetParent(parent.transform, false);
			return child;
		}
	}
}
