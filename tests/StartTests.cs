/*
 * Covers start-up, registration on the About dialog, and F1 help. The first test shows a new main
 * form and inspects the trial About dialog that comes up before the list. The second fills the
 * four code boxes and answers the refusal message. The third puts a shell script named like the
 * help viewer first on PATH and presses F1 on each screen. It then waits for the script's log to
 * hold one help anchor per screen, in the order the keys were pressed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PrisaVan.SermonTracker.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void StartShowsTheTrialDialogOverTheListAndClosingItLeavesTheList()
        {
            // Built directly rather than through Start, so the trial dialog raised by Show is the
            // one the handler receives.
            MainForm main = new MainForm();
            WithDialogs(main.Show, delegate(Form dialog)
            {
                AboutDialog about = Assert.IsType<AboutDialog>(dialog);
                Assert.False(about.IsValid);
                Assert.Equal("SermonTracker v1.0", Get<Label>(about, "lblApplication").Text);
                Assert.Contains("Northwind Labs", Get<Label>(about, "lblCompany").Text);
                // DaysLeft is read back from the dialog, so the check holds on any day of the
                // trial.
                Assert.Equal(string.Format("You are using a 15 day trial of SermonTracker. You have {0} days left.", about.DaysLeft),
                    Get<Label>(about, "lblExpiration").Text);
                about.Close();
            });
            Assert.True(main.Visible);
            Assert.Empty(List(main).Items);
            main.Close();
        }

        [Fact]
        public void AboutEnablesRegisterOnlyWithFourCharactersInTheFourthBoxAndRefusesAWrongCode()
        {
            using (MainForm main = Start())
            {
                WithDialogs(() => Click(main, "mnuAbout"), delegate(Form about)
                {
                    Button register = Get<Button>(about, "cmdRegister");
                    Assert.False(register.Enabled);
                    Get<TextBox>(about, "txtCode1").Text = "1234";
                    Get<TextBox>(about, "txtCode2").Text = "5678";
                    Get<TextBox>(about, "txtCode3").Text = "9012";
                    // Three characters in the fourth box keep Register disabled, even with the
                    // first three boxes full.
                    Get<TextBox>(about, "txtCode4").Text = "345";
                    Assert.False(register.Enabled);
                    Get<TextBox>(about, "txtCode4").Text = "3456";
                    Assert.True(register.Enabled);
                    register.PerformClick();
                    Assert.False(((AboutDialog)about).IsValid);
                    about.Close();
                }, Answer(DialogResult.OK, text => Assert.Equal("The registration code is not valid.", text)));
                // Passing an empty default means a missing value and a stored empty value both
                // read as empty, so the refused code left nothing behind.
                Assert.Equal(string.Empty, Program.GetRegistryValue(Program.RegDataCode, string.Empty));
            }
        }

        [Fact]
        public void F1OnEachScreenStartsTheHelpViewerAtItsAnchor()
        {
            string viewer = Path.Combine(Path.GetTempPath(), "sermontracker-viewer");
            string asked = Path.Combine(viewer, "asked");
            Directory.CreateDirectory(viewer);
            // Clears the log from an earlier run so that only this run's launches are counted.
            File.Delete(asked);
            // The script appends its first argument, the help target, to the log, one line per
            // launch.
            File.WriteAllText(Path.Combine(viewer, "peghelp.exe"), "#!/bin/sh\necho \"$1\" >> " + asked + "\n");
            // Setting the execute bit and joining PATH with a colon follow Unix conventions, so
            // this test needs a Unix-like host.
            Assert.Equal(0, System.Diagnostics.Process.Start("chmod", "+x " + viewer + "/peghelp.exe").WaitForExitCode());
            Environment.SetEnvironmentVariable("PATH", viewer + ":" + Environment.GetEnvironmentVariable("PATH"));

            using (MainForm main = Start())
            {
                PressF1(List(main));
                WithDialogs(() => Click(main, "mnuNew"), delegate(Form sermon)
                {
                    PressF1(Get<TextBox>(sermon, "txtTitle"));
                    Get<Button>(sermon, "cmdBuild").PerformClick();
                    Click(sermon, "mnuSpeakers");
                    sermon.Close();
                }, delegate(Form builder)
                {
                    PressF1(Get<TextBox>(builder, "txtScripture"));
                    builder.Close();
                }, delegate(Form speakers)
                {
                    // F1 is raised on the first control inside the first speaker panel.
                    PressF1(Get<Panel>(speakers, "pnlSpeakers").Controls[0].Controls[0]);
                    speakers.Close();
                });
            }
            // The viewer runs as separate processes, so this polls up to 50 times at 100 ms, about
            // five seconds, until all four lines arrive.
            for (int i = 0; i < 50 && (!File.Exists(asked) || File.ReadAllLines(asked).Length < 4); i++)
                Thread.Sleep(100);
            Assert.Equal(new[] { "file:sermontrackerhelp.htm#mainFrm", "file:sermontrackerhelp.htm#sermonDlg", "file:sermontrackerhelp.htm#builderDlg", "file:sermontrackerhelp.htm#speakerDlg" },
                File.ReadAllLines(asked));
        }

        /// <summary>
        /// F1 on a control, as Mono raises it: HelpRequested on the focused control.
        /// </summary>
        static void PressF1(Control control)
        {
            // OnHelpRequested is protected, so Call invokes it with an empty point.
            Call(control, "OnHelpRequested", new HelpEventArgs(Point.Empty));
        }
    }

    static class ProcessExtensions
    {
        public static int WaitForExitCode(this System.Diagnostics.Process process)
        {
            // ExitCode throws if it is read before the process has exited, so the wait must come
            // first.
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
