/*
 * Covers the about box, hiding to the tray on close, both exit handlers, and the network check
 * that holds finished ids until the server answers again.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BelleRel.Tests
{
    public class WindowTests
    {
        [Fact]
        public void AboutShowsTheShopsVersion()
        {
            using (Shop shop = new Shop())
            {
                string version = null;
                Dialogs.OnForm = f => version = Shop.Field<Label>(f, "labelVersion").Text;
                shop.Call("BtnAboutMe_Click", null, EventArgs.Empty);
                Assert.Equal("版本：5.0.0", version);
            }
        }

        [Theory]
        [InlineData("BtnExit_Click")]
        [InlineData("CMSBtnExit_Click")]
        public void ClosingHidesToTheTrayAndExitEndsTheProgram(string exitEntry)
        {
            using (Shop shop = new Shop())
            {
                // Closing only hides the form: the tray icon stays, and the open handler shows the
                // form again.
                shop.Form.Close();
                Assert.False(shop.Form.Visible);
                Assert.True(shop.Get<NotifyIcon>("MinIcon").Visible);
                shop.Call("BtnOpenMain_Click", null, EventArgs.Empty);
                Assert.True(shop.Form.Visible);

                bool stuck = false;
                // These are Windows Forms timers, which tick only inside a message loop, so both
                // are started before Application.Run and fire within it.
                Timer exit = new Timer { Interval = 200 }, guard = new Timer { Interval = 5000 };
                exit.Tick += (s, e) => { exit.Stop(); shop.Call(exitEntry, null, EventArgs.Empty); };
                // The guard ends the loop after five seconds if the exit handler hasn't, so a hang
                // fails the test instead of blocking it.
                guard.Tick += (s, e) => { guard.Stop(); stuck = true; Application.ExitThread(); };
                exit.Start();
                guard.Start();
                Application.Run(shop.Form);
                guard.Stop();
                // stuck stays false only when the exit handler ended Run itself.
                Assert.False(stuck);
            }
        }

        [Fact]
        public void TheNetworkWatchFollowsTheServerAndSendsThePendingIdsOnceBack()
        {
            using (Shop shop = new Shop())
            {
                ToolStripStatusLabel network = shop.Get<ToolStripStatusLabel>("NetWorkStatus");
                // Printing task 1 leaves its id waiting to be reported.
                shop.Call("PrinterTaskTimer_Tick", null, EventArgs.Empty);
                shop.Server.Stop();
                shop.Call("TimerNetwork_Tick", null, EventArgs.Empty);
                Assert.Equal("没有网络！！！", network.Text);
                Assert.Equal(Color.Red, network.ForeColor);
                // With the server down, the id is kept for the next tick.
                Assert.Equal(",1", shop.Get<string>("doneIds"));

                shop.Server.Start(shop.Port);
                shop.Call("TimerNetwork_Tick", null, EventArgs.Empty);
                Assert.Equal("正常", network.Text);
                Assert.Equal(Color.Green, network.ForeColor);
                // Once the id is sent, doneIds is emptied, so the server is told only once.
                Assert.Equal("", shop.Get<string>("doneIds"));
                Assert.True(shop.Server.Tasks.First(t => t.Id == 1).Done);
            }
        }
    }
}
