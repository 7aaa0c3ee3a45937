using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WelneLix;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WelneLix.Tests
{
	// Runs the real MainWindow on its own UI thread with a message loop, as the program does, and
	// closes every message box it shows, keeping the box's text. Answer picks the button to press.
	public sealed class Ui : IDisposable
	{
		public readonly MainWindow Form;
		public readonly List<string> Messages = new List<string>();
		public DialogResult Answer = DialogResult.OK;
		private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		// One UI thread for the whole run: Mono's WinForms keeps the first UI thread's
		// synchronization context, so a second UI thread would never see its workers complete.
		private static Control host;
		private static readonly List<Form> closing = new List<Form>();
		private static Ui current;

		public Ui()
		{
			if (host == null)
			{
				ManualResetEvent ready = new ManualResetEvent(false);
				Thread thread = new Thread(() =>
				{
					host = new Control();
					host.CreateControl();
					IntPtr handle = host.Handle;
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
					timer.Tick += (s, e) => { if (current != null) current.CloseMessageBoxes(); };
					timer.Start();
					ready.Set();
					Application.Run();
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();
				ready.WaitOne(30000);
			}
			current = this;
			Form = (MainWindow)host.Invoke(new Func<MainWindow>(() => { MainWindow form = new MainWindow(); form.Show(); return form; }));
		}

		private void CloseMessageBoxes()
		{
			foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && !closing.Contains(f)).ToList())
			{
				closing.Add(box);
				lock (Messages)
					Messages.Add((string)box.GetType().GetField("msgbox_text", Any).GetValue(box));
				Button[] buttons = (Button[])box.GetType().GetField("buttons", Any).GetValue(box);
				Button button = new[] { Answer.ToString(), "OK", "No", "Cancel" }.Select(t => buttons.FirstOrDefault(b => b != null && b.Text.Replace("&", "") == t)).First(b => b != null);
				// Clicked on the box's own thread: a worker's box runs its modal loop there.
				box.BeginInvoke(new Action(button.PerformClick));
			}
		}

		public T Get<T>(string name)
		{
			return Run(() => (T)Field(name).GetValue(Form));
		}

		public void Set(string name, object value)
		{
			Run(() => { Field(name).SetValue(Form, value); return 0; });
		}

		public T Control<T>(string name) where T : Control
		{
			return (T)Field(name).GetValue(Form);
		}

		public object Call(string method, params object[] args)
		{
			return Run(() => typeof(MainWindow).GetMethod(method, Any).Invoke(Form, args));
		}

		public T Run<T>(Func<T> action)
		{
			return (T)Form.Invoke(action);
		}

		public void Do(Action action)
		{
			Form.Invoke(action);
		}

		private static FieldInfo Field(string name)
		{
			return typeof(MainWindow).GetField(name, Any);
		}

		// Waits for the job's worker thread or background workers to end and its message boxes to
		// close. The program clears workerThread before its last boxes, so every thread seen is kept.
		public void WaitForJob(int seconds = 120)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			List<Thread> threads = new List<Thread>();
			int quiet = 0;
			while (quiet < 5)
			{
				if (DateTime.Now > end)
					throw new TimeoutException("the job did not end");
				// Read without the UI thread: every call into it is X traffic that can race the job's own windows.
				Thread worker = (Thread)Field("workerThread").GetValue(Form);
				if (worker != null && !threads.Contains(worker))
					threads.Add(worker);
				bool busy = new[] { "exportWorker", "exportWorker2", "loadWorker" }.Any(w => ((System.ComponentModel.BackgroundWorker)Field(w).GetValue(Form)).IsBusy)
					|| Application.OpenForms.Cast<Form>().ToList().Any(f => f.GetType().Name == "MessageBoxForm");
				quiet = busy || threads.Any(t => t.IsAlive) ? 0 : quiet + 1;
				Thread.Sleep(100);
			}
		}

		public void Dispose()
		{
			Answer = DialogResult.No;
			host.Invoke(new Action(() => Form.Dispose()));
			current = null;
		}
	}
}
