using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>Drives the manager's forms as a person would: through their controls and button handlers.</summary>
    static class FormDriver
    {
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, Private).GetValue(form);
        }

        /// <summary>Calls the form's handler for the named control's click, e.g. "btnAdd" runs btnAdd_Click.</summary>
        public static void Click(object form, string control)
        {
            Call(form, control + "_Click", null, EventArgs.Empty);
        }

        public static void Call(object form, string method, params object[] args)
        {
            try
            {
                form.GetType().GetMethod(method, Private).Invoke(form, args);
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException;
            }
        }

        /// <summary>Selects only the grid row whose named cell holds the value.</summary>
        public static void SelectRow(DataGridView grid, string column, object value)
        {
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().Single(row => Equals(row.Cells[column].Value, value)).Selected = true;
        }

        /// <summary>Deletes the settings files the manager writes into its start folder.</summary>
        public static void DeleteSettingsFiles()
        {
            foreach (string name in new[] { "ServiceOptions", "NetworkConnectionProperties", "DeviceConnectionProperties", "CamerasProperties", "StaticIDProperties" })
                File.Delete(Path.Combine(Application.StartupPath, name + ".xml"));
        }

        /// <summary>Cuts the closing tag off the named settings file, so it cannot be read, and returns the text left.</summary>
        public static string BreakSettingsFile(string name)
        {
            string path = Path.Combine(Application.StartupPath, name + ".xml"), text = File.ReadAllText(path);
            File.WriteAllText(path, text = text.Remove(text.LastIndexOf("</")));
            return text;
        }

        public static string SettingsFileText(string name)
        {
            return File.ReadAllText(Path.Combine(Application.StartupPath, name + ".xml"));
        }
    }

    /// <summary>
    /// Answers, in order, the modal windows that a handler opens, from a timer that runs in their
    /// modal loop on the test's thread. A message box that no step waits for is noted as
    /// "unexpected: ..." and closed, so no test hangs on it.
    /// </summary>
    sealed class Modals : IDisposable
    {
        readonly Queue<Func<Form, bool>> steps = new Queue<Func<Form, bool>>();
        readonly HashSet<Form> handled = new HashSet<Form>();
        readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Messages = new List<string>();

        public Modals()
        {
            timer.Tick += (sender, e) => Step();
            timer.Start();
        }

        public bool Done { get { return steps.Count == 0; } }

        /// <summary>The next message box: its text is kept, and it is closed with the answer.</summary>
        public Modals Answer(DialogResult answer)
        {
            steps.Enqueue(form => IsMessageBox(form) && Close(form, "", answer));
            return this;
        }

        /// <summary>The next shown form of type T (for which when holds) is handed to the action.</summary>
        public Modals Then<T>(Action<T> action, Func<T, bool> when = null) where T : Form
        {
            steps.Enqueue(form =>
            {
                if (!(form is T) || !form.Visible || (when != null && !when((T)form)))
                    return false;
                action((T)form);
                return true;
            });
            return this;
        }

        static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        bool Close(Form messageBox, string note, DialogResult answer)
        {
            Messages.Add(note + messageBox.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(messageBox));
            messageBox.DialogResult = answer;
            return true;
        }

        void Step()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (handled.Contains(form))
                    continue;
                if (steps.Count > 0 && steps.Peek()(form))
                    steps.Dequeue();
                else if (!IsMessageBox(form) || !Close(form, "unexpected: ", DialogResult.Cancel))
                    continue;
                handled.Add(form);
                return;
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
