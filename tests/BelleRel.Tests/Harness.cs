// Test helpers: the shop's server stand-in on a free port, the main window as Program.Main builds it,
// reflection into its handlers, and an answerer for the message boxes the handlers show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelleRel;
using CloudServer;
using HongJuZi.FileSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelleRel.Tests
{
    public class Shop : IDisposable
    {
        /// <summary>
        /// Default for the key parameter, written to the settings as VALSABEX_APPSECRET.
        /// </summary>
        public const string Key = "demo-shop-key";
        public readonly ShopServer Server;
        public readonly int Port;
        public BelleRelMainForm Form;

        /// <param name="key">the shop key in the settings</param>
        /// <param name="seed">a change to the server's seed data</param>
        public Shop(bool load = true, string key = Key, Func<string, string> seed = null)
        {
            // Makes relative paths such as seed.json, shop-wxqr.jpg and the ./sound files resolve
            // against the test output folder.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Removes a file an earlier test may have left, so each test starts without it.
            File.Delete("shop-wxqr.jpg");
            string seedFile = Path.GetFullPath("seed.json");
            // A seed change is applied to the text of seed.json and written to a new temporary
            // file, leaving seed.json itself unchanged.
            if (seed != null)
            {
                seedFile = Path.GetTempFileName();
                File.WriteAllText(seedFile, seed(File.ReadAllText("seed.json")));
            }
            Port = FreePort();
            Server = new ShopServer(seedFile);
            Server.Start(Port);
            // Only the in-memory settings are updated, with no Save. HConfigHelper.Read returns
            // these values from the same configuration object.
            HConfigHelper.update("VALSABEX_SERVER_HOST", "http://127.0.0.1:" + Port + "/");
            HConfigHelper.update("VALSABEX_APPSECRET", key);
            // Resets the answer to OK, clears the recorded texts and starts the answering thread
            // if none is running. It runs before the form is built, so boxes shown during
            // construction are answered too.
            Dialogs.Answer(DialogResult.OK);
            Form = new BelleRelMainForm();
            // The timers are switched off before the form is shown, so their ticks run no
            // handlers. Tests call the handlers themselves.
            foreach (string timer in new[] { "TimerNetwork", "PrinterTaskTimer", "TimerLoadTask" })
            {
                Get<System.Windows.Forms.Timer>(timer).Enabled = false;
            }
            // Show raises the form's Load event. With load false the window is built, but Load
            // does not run.
            if (load)
            {
                Form.Show();
            }
        }

        /// <summary>
        /// Binds to port 0 so the system picks an unused loopback port, reads that port back and
        /// releases it for the server.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public object Call(string method, params object[] args)
        {
            return Invoke(Form, method, args);
        }

        /// <summary>
        /// Takes the first method, public or not, that has this name and argument count, so
        /// overloads with the same count cannot be told apart. A TargetInvocationException is
        /// unwrapped, so callers and Assert.Throws see the handler's own exception.
        /// </summary>
        public static object Invoke(object target, string method, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(x => x.Name == method && x.GetParameters().Length == args.Length);
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public T Get<T>(string field)
        {
            return Field<T>(Form, field);
        }

        /// <summary>
        /// Only non-public fields, instance or static, are found. A name that matches none makes
        /// GetField return null, and the call then throws NullReferenceException.
        /// </summary>
        public static T Field<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).GetValue(target);
        }

        /// <summary>
        /// Same lookup as Field, but it writes the value instead of reading it.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static).SetValue(target, value);
        }

        public ListView List(string name)
        {
            return Get<ListView>(name);
        }

        /// <summary>The ids shown in a task list, top row first.</summary>
        public List<string> Ids(string list)
        {
            return List(list).Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
        }

        public void Dispose()
        {
            Form.Dispose();
            Server.Stop();
        }
    }

    /// <summary>
    /// Answers every message box the program shows, from a thread of its own, and keeps their texts.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// Texts of every message box seen since the last Answer, plus error lines from OnForm.
        /// Access is guarded by locking the list itself, because the polling thread adds to it.
        /// </summary>
        public static readonly List<string> Seen = new List<string>();
        /// <summary>
        /// Given to boxes that have more than an OK button. The polling thread reads it without a
        /// lock.
        /// </summary>
        private static DialogResult answer = DialogResult.OK;
        /// <summary>
        /// Started by the first Answer and kept for the whole run as a background thread.
        /// </summary>
        private static Thread thread;
        /// <summary>
        /// Forms already handled. The set is never cleared, so each form object is dealt with once
        /// even if it stays open across polls.
        /// </summary>
        private static readonly HashSet<Form> answered = new HashSet<Form>();

        /// <summary>What to do with any other dialog the program opens; it runs on the dialog's thread.</summary>
        public static Action<Form> OnForm;

        /// <summary>
        /// Every call changes the answer, drops OnForm and clears the texts, but the thread is
        /// started only once.
        /// </summary>
        public static void Answer(DialogResult result)
        {
            answer = result;
            OnForm = null;
            lock (Seen)
            {
                Seen.Clear();
            }
            if (thread != null)
            {
                return;
            }
            thread = new Thread(() =>
            {
                while (true)
                {
                    // Polls every 100 ms. OpenForms is copied to a list first because forms may
                    // open and close while it is walked.
                    Thread.Sleep(100);
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // Only visible modal forms are handled, and Add returns false for a form
                        // handled before.
                        if (!f.Visible || !f.Modal || !answered.Add(f))
                        {
                            continue;
                        }
                        // For a modal form whose type name lacks MessageBox, OnForm as it was when
                        // the form was found runs on the form's own thread. Any exception it
                        // throws is kept in Seen as an error line, and the form is closed either
                        // way.
                        if (!f.GetType().Name.Contains("MessageBox"))
                        {
                            Action<Form> handler = OnForm;
                            f.BeginInvoke((Action)(() =>
                            {
                                try
                                {
                                    if (handler != null)
                                    {
                                        handler(f);
                                    }
                                }
                                catch (Exception e)
                                {
                                    lock (Seen)
                                    {
                                        Seen.Add("error: " + e);
                                    }
                                }
                                f.Close();
                            }));
                            continue;
                        }
                        // The message text comes from a non-public field of the box form. Where
                        // that field is missing, the window caption is kept instead.
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        lock (Seen)
                        {
                            Seen.Add(text == null ? f.Text : (string)text.GetValue(f));
                        }
                        // A box with only an OK button gives OK, whatever the answer.
                        FieldInfo buttons = f.GetType().GetField("msgbox_buttons", BindingFlags.Instance | BindingFlags.NonPublic);
                        DialogResult given = (MessageBoxButtons)buttons.GetValue(f) == MessageBoxButtons.OK ? DialogResult.OK : answer;
                        // Setting DialogResult on a modal form closes it and makes ShowDialog
                        // return that value. BeginInvoke does this on the form's own thread.
                        f.BeginInvoke((Action)(() => f.DialogResult = given));
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// The texts are joined with newlines, so Assert.Contains with a substring matches any one
        /// box's text.
        /// </summary>
        public static string All()
        {
            lock (Seen)
            {
                return string.Join("\n", Seen);
            }
        }
    }
}
