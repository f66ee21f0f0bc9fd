using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

// The windows' message boxes are closed by a timer that sees every open form: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
    /// <summary>
    /// Reaches the window's private members, as its own buttons and dialogs do.
    /// </summary>
    internal static class Win
    {
        private const BindingFlags ALL = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(object o, string name)
        {
            FieldInfo f = o.GetType().GetField(name, ALL);
            if (f != null) return (T)f.GetValue(o);
            return (T)o.GetType().GetProperty(name, ALL).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, ALL).Invoke(o, args);
        }
    }

    /// <summary>
    /// Closes each message box shown while it lives, and keeps its text.
    /// </summary>
    internal sealed class MsgCloser : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        private readonly Timer m_tmr = new Timer { Interval = 100 };

        public MsgCloser()
        {
            m_tmr.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
                    f.Close();
                }
            };
            m_tmr.Start();
        }

        public string All { get { return string.Join("\n", Messages); } }

        public void Dispose()
        {
            m_tmr.Dispose();
        }
    }
}
