/*
 * Walks a first launch and a later one. A fresh scene with the tutorial not yet passed shows the
 * two welcome texts and then four tutorial points, and it refuses a click on the stove until the
 * points are tapped through. After that the tutorial is saved as passed and the stove responds.
 * The example program then runs as a separate process on the same data folder and is fed a command
 * script on standard input. Its screen output must show the normal welcome text, no tutorial text
 * and no raw localization key.
 */
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchRunsTheTutorialAndLaterLaunchesAreNormal()
    {
        Host host = Fresh.Start(tutorialPassed: false);
        string screen = host.Do("wait 3");
        Assert.Contains("WelcomeText: " + LanguageManager.getLocalizedStringByKey("tutorial.welcome.text1"), screen);
        screen = host.Do("click Welcome");
        Assert.Contains("WelcomeText: " + LanguageManager.getLocalizedStringByKey("tutorial.welcome.text2"), screen);
        screen = host.Do("click Welcome");
        Assert.Contains("TutorialText: " + LanguageManager.getLocalizedStringByKey("tutorial.point.1"), screen);
        Assert.False(host.Click("Stove", 1));
        for (int i = 2; i <= 4; i++)
        {
            Assert.Contains("TutorialText: " + LanguageManager.getLocalizedStringByKey("tutorial.point." + i), host.Do("tap"));
        }
        host.Do("tap");
        screen = host.Do("wait 2");
        Assert.DoesNotContain("TutorialText", screen);
        Assert.True(StateHolder.isTutorialPassed());
        Assert.True(host.Click("Stove", 1));

        // The next start reads the saved state back from PlayerPrefs' file.
        string output = RunExample("wait 3\nclick Welcome\nclick Play\nwait 3\nquit\n");
        Assert.Contains("WelcomeText: " + LanguageManager.getLocalizedStringByKey("welcome.text"), output);
        Assert.DoesNotContain("TutorialText", output);
        // Every text is localized from the start, none shows its key.
        Assert.DoesNotMatch(new Regex("^[^:]+: [a-z0-9]+(\\.[a-z0-9]+)+$", RegexOptions.Multiline), output);
    }

    /// <summary>
    /// Starts Example.dll from the test assembly's folder under dotnet. It gets the tests' data
    /// folder, so it reads the PlayerPrefs this test saved, and the same loopback connection-check
    /// address as Fresh.Offline, so it runs offline.
    /// </summary>
    static string RunExample(string input)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "Example.dll"));
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.Environment["PERSISTENT_DATA_PATH"] = Fresh.DataPath;
        info.Environment["CONNECTION_CHECK_URL"] = "http://127.0.0.1:9/";
        using Process p = Process.Start(info);
        p.StandardInput.Write(input);
        // Closing standard input marks the end of the script for the child.
        p.StandardInput.Close();
        p.ErrorDataReceived += (s, e) => { };
        // Standard error is read and dropped in the background, so a full error pipe cannot stall
        // the child while standard output is read to its end.
        p.BeginErrorReadLine();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output;
    }
}
