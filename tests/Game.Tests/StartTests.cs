/*
 * Starts the game from the cover through GameRun and checks the login, the new player's save, the
 * main page, quitting and the SDK's quit. The sign-in answers covered are a normal login, a token
 * sent in through UnitySendMessage that is refused, and an empty token that leads to a second
 * login. A second GameRun on the first run's Dir loads the save that the quit left.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Android;
using Xunit;

// J1 start and login, J3 the main page, J20 quit: through the player's scene and prefabs.
public class StartTests
{
    [Fact]
    public void CoverLoginAndLoadingReachTheMainPageWithANewPlayersSave()
    {
        using (GameRun game = new GameRun())
        {
            Assert.Contains("Cover", game.Pages());
            string printed = game.Run("tap StartGame", "wait 60");
            // The login prints the sign-in SDK's device-user and a JSON answer carrying that id.
            Assert.Contains("[sign-in SDK] login as device-user", printed);
            Assert.Contains("\"id\":\"device-user\"", printed);
            string pages = game.Pages();
            Assert.Contains("Main", pages);
            Assert.Contains("InfoTitle (locked)", pages);
            Assert.DoesNotContain("Cover", pages);
            // The SDK instance keeps the id that the login answered with.
            Assert.Equal("device-user", game.Show<string>("QH_SDK.Instance.id"));
            Assert.Equal(100, game.Show<int>("PlayerInfo.Me.Money"));
            Assert.Equal(10, game.Show<int>("PlayerInfo.Me.ActionPt"));
            Assert.Equal("100", game.Show<string>("PageInfoTitle.Me.NumMoney.numTex.text"));
            // each of the four characters starts with no experience, at level 1
            Assert.Equal("0,0,0,0", PlayerPrefs.GetString("s0Ce"));
            Assert.Equal(1, PlayerInfo.Me.CharaLv(1));
            Assert.Equal(1, PlayerInfo.Me.CharaLv(3));
            Assert.Equal(0, Engine.ExceptionCount);
        }
    }

    [Fact]
    public void AQuitSavesAndTheNextStartLoadsTheSave()
    {
        string dir;
        using (GameRun game = new GameRun())
        {
            dir = game.Dir;
            // The Equals key raises the new player's 100 coins to 50100, and the quit must save
            // that value.
            game.ToMain().Run("key Equals", "quit");
            Assert.Equal(50100, game.Show<int>("PlayerInfo.Me.Money"));
            using (GameRun again = new GameRun(dir))
            {
                again.ToMain();
                Assert.Equal(50100, again.Show<int>("PlayerInfo.Me.Money"));
                // The save that the second run read is the data.db file in the shared Dir.
                Assert.True(File.Exists(Path.Combine(dir, "data.db")));
            }
        }
    }

    [Fact]
    public void ARefusedTokenLeavesTheGameOnTheCover()
    {
        using (GameRun game = new GameRun())
        {
            game.Run("wait 1");
            // The login callback is sent directly with a token that gets refused, without tapping
            // StartGame.
            Engine.UnitySendMessage("QH_SDK", "QH_LoginCallback", "forged-token");
            string printed = game.Run("wait 10");
            Assert.Contains("无法连接", printed);
            Assert.Contains("Cover", game.Pages());
            // No player is loaded after the refusal, so PlayerInfo.Me stays null and the cover
            // stays up.
            Assert.Null(game.Show<object>("PlayerInfo.Me"));
        }
    }

    [Fact]
    public void AnEmptyTokenAsksForTheLoginAgain()
    {
        using (GameRun game = new GameRun())
        {
            // Set before StartGame, so that only the first login answer comes back with an empty
            // token.
            SignInService.NextLogin = LoginAnswer.EmptyToken;
            string printed = game.Run("tap StartGame", "wait 60");
            Assert.Contains("login answered with an empty token", printed);
            // The game asks for the login again, and the second answer logs in as usual.
            Assert.Contains("login as device-user", printed);
            Assert.Contains("Main", game.Pages());
        }
    }

    [Fact]
    public void EscapeReachesTheSdksQuit()
    {
        using (GameRun game = new GameRun())
        {
            // Escape on the main page reaches the SDK's quit, which prints QH_Out.
            Assert.Contains("QH_Out", game.ToMain().Run("key Escape"));
        }
    }
}
