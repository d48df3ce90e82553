/*
 * Covers the task list's buttons and timers: fetching new tasks, refreshing, starting and pausing
 * printing, deleting checked tasks and drawing a preview. Rows in PrinterTaskList are matched by
 * their id text and shown newest first. ShopPrinterTaskList holds the same tasks as objects in
 * ascending id order.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelleRel.poco;
using CloudServer;
using Xunit;

namespace BelleRel.Tests
{
    public class TaskListTests
    {
        private static void Select(Shop shop, string id)
        {
            shop.List("PrinterTaskList").Items.Cast<ListViewItem>().First(i => i.Text == id).Selected = true;
        }

        [Fact]
        public void TheTimerFetchesEachNewTaskOnceAndRefreshPutsUnfinishedOnesBack()
        {
            using (Shop shop = new Shop())
            {
                ServerTask first = shop.Server.Tasks[0];
                // Task 7 reuses the first server task's name and content, so it differs only in id
                // and printer.
                shop.Server.Tasks.Add(new ServerTask { Id = 7, Name = first.Name, PrinterId = 1, PrinterName = "PDF", Content = first.Content });
                // Two ticks in a row must still list task 7 only once.
                shop.Call("TimerLoadTask_Tick", null, EventArgs.Empty);
                shop.Call("TimerLoadTask_Tick", null, EventArgs.Empty);
                Assert.Equal(new[] { "7", "6", "5", "4", "3", "2", "1" }, shop.Ids("PrinterTaskList"));

                // ShopPrinterTaskList[0] is task 1, the lowest id; once printed and reported, it
                // is the task that refresh leaves out.
                shop.Form.ExecPrinting(shop.Get<System.Collections.Generic.List<VALSABEXPrinterTask>>("ShopPrinterTaskList")[0]);
                shop.Call("TimerNetwork_Tick", null, EventArgs.Empty);
                shop.Call("BtnPausePrint_Click", null, EventArgs.Empty);
                shop.Call("BtnRefreshTask_Click", null, EventArgs.Empty);
                // Refresh may reorder rows, so the ids are sorted before comparing; string order
                // works here because every id is a single digit.
                Assert.Equal(new[] { "7", "6", "5", "4", "3", "2" }, shop.Ids("PrinterTaskList").OrderByDescending(x => x));
                // Refresh turns the print timer back on even after the pause.
                Assert.True(shop.Get<Timer>("PrinterTaskTimer").Enabled);
                Assert.Contains("刷新重打任务", Dialogs.All());
            }
        }

        [Fact]
        public void StartPrintsTheSelectedRowsTaskAndPauseStopsTheTimer()
        {
            using (Shop shop = new Shop())
            {
                Select(shop, "3");
                shop.Call("BtnStartPrinting_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "3" }, shop.Ids("PrintTaskFinishList"));
                Assert.Equal("正在打印中", shop.Get<ToolStripStatusLabel>("PrintStatusLabel").Text);

                // Printed tasks leave the task list, so row 3 is gone and task 1 is the one
                // started.
                Select(shop, "1");
                shop.Call("BtnStartPrinting_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "3", "1" }, shop.Ids("PrintTaskFinishList"));

                shop.Call("BtnPausePrint_Click", null, EventArgs.Empty);
                Assert.False(shop.Get<Timer>("PrinterTaskTimer").Enabled);
                Assert.Equal("暂停打印", shop.Get<ToolStripStatusLabel>("PrintStatusLabel").Text);
            }
        }

        [Fact]
        public void DeleteRemovesTheCheckedTasksHereAndOnTheServer()
        {
            using (Shop shop = new Shop())
            {
                foreach (ListViewItem item in shop.List("PrinterTaskList").Items)
                {
                    item.Checked = item.Text == "2" || item.Text == "5";
                }
                // Cancel is queued for the confirmation, so the first click must change nothing
                // here or on the server.
                Dialogs.Answer(DialogResult.Cancel);
                shop.Call("BtnDeleteTask_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "6", "5", "4", "3", "2", "1" }, shop.Ids("PrinterTaskList"));
                Assert.DoesNotContain(shop.Server.Tasks, t => t.Deleted);

                Dialogs.Answer(DialogResult.OK);
                shop.Call("BtnDeleteTask_Click", null, EventArgs.Empty);
                Assert.Equal(new[] { "6", "4", "3", "1" }, shop.Ids("PrinterTaskList"));
                // After deletion the object list is still in ascending order, unlike the view's
                // descending rows.
                Assert.Equal(new[] { 1, 3, 4, 6 }, shop.Get<System.Collections.Generic.List<VALSABEXPrinterTask>>("ShopPrinterTaskList").Select(t => t.Id));
                Assert.Equal(new[] { 2, 5 }, shop.Server.Tasks.Where(t => t.Deleted).Select(t => t.Id));
            }
        }

        [Fact]
        public void PreviewDrawsTheSelectedTasksTicket()
        {
            using (Shop shop = new Shop())
            {
                Bitmap ticket = null;
                // The hook keeps the preview's image, and dark reads that variable each time it
                // runs, so the second check measures the new preview.
                Dialogs.OnForm = f => ticket = (Bitmap)Shop.Field<PictureBox>(f, "ticket").Image;
                Select(shop, "1");
                shop.Call("BtnShowPrintPreview_Click", null, EventArgs.Empty);
                Assert.Equal(new Size(300, 1100), ticket.Size);
                // Counts pixels with brightness below 0.5 in rows top to bottom - 1 across the
                // 300-pixel width; a 300-row band has 90,000 pixels, so more than 20,000 means
                // over a fifth of it is dark.
                Func<int, int, int> dark = (top, bottom) => Enumerable.Range(top, bottom - top)
                    .Sum(y => Enumerable.Range(0, 300).Count(x => ticket.GetPixel(x, y).GetBrightness() < 0.5f));
                Assert.True(dark(0, 150) > 500, "the header and item rows");
                Assert.True(dark(150, 450) > 20000, "the order's QR code");
                Assert.True(dark(500, 900) > 20000, "the shop's QR image");

                // Selection is cleared first so task 2's row is the only one selected.
                shop.List("PrinterTaskList").SelectedItems.Clear();
                Select(shop, "2");
                shop.Call("BtnShowPrintPreview_Click", null, EventArgs.Empty);
                Assert.True(dark(0, 150) > 500, "the serial printer's plain rows");
            }
        }
    }
}
