using System.IO;
using Xunit;

namespace Game.Tests
{
	public class MatchEventsTests
	{
		[Fact]
		public void Explore()
		{
			using (GameSession game = new GameSession())
			{
				Assert.True(game.WaitForScreen("MainLobbyUI"));
				TutorialData.Instance.IsTrainingGameCompleted = true;
				TutorialData.Instance.IsSandboxCompleted = true;
				foreach (string line in File.ReadAllLines("/tmp/m2/script.txt"))
				{
					if (line == "reload")
						ScreensManager.Instance.ReloadScene();
					else if (line == "screen")
						game.Log.WriteLine(game.Screen());
					else
					{
						game.Log.WriteLine("> " + line);
						game.Run(line);
					}
				}
				File.WriteAllText("/tmp/m2/out.txt", game.Log.ToString());
			}
		}
	}
}
