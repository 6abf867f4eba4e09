using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Xunit;

namespace NurEmrMaintain.Tests
{
    /// <summary>
    /// Drives the program's forms as a user would: reads their controls, clicks, and answers the
    /// modal dialogs and message boxes they open.
    /// </summary>
    internal static class Ui
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>A field of an object (a form's control, or a static when obj is a Type).</summary>
        public static T Get<T>(object obj, string name)
        {
            Type t = obj as Type ?? obj.GetType();
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null)
                {
                    return (T)f.GetValue(obj is Type ? null : obj);
                }
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object obj, string method, params object[] args)
        {
            return obj.GetType().GetMethod(method, Any).Invoke(obj, args);
        }

        /// <summary>The text of a message box, or null for another form.</summary>
        public static string MessageOf(Form f)
        {
            FieldInfo text = f.GetType().GetField("msgbox_text", Any);
            return text == null ? null : (string)text.GetValue(f);
        }

        /// <summary>
        /// Runs action; each modal form that opens meanwhile goes to answer first (true = handled),
        /// otherwise a message box is recorded and closed with OK. Returns the messages shown.
        /// </summary>
        public static List<string> Run(Action action, Func<Form, bool> answer = null)
        {
            List<string> messages = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                foreach (Form f in new List<Form>(EachOpenForm()))
                {
                    if (!f.Modal || !f.Visible || f.DialogResult != DialogResult.None)
                    {
                        continue;
                    }
                    string message = MessageOf(f);
                    if (answer != null && answer(f))
                    {
                        if (message != null)
                        {
                            messages.Add(message);
                        }
                        continue;
                    }
                    if (message != null)
                    {
                        messages.Add(message);
                        f.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            try
            {
                action();
                Application.DoEvents();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return messages;
        }

        private static IEnumerable<Form> EachOpenForm()
        {
            foreach (Form f in Application.OpenForms)
            {
                yield return f;
            }
        }

        /// <summary>
        /// Answers a file or folder dialog with path as a user would (types the file name and
        /// presses Save/Open, or picks the folder); false for another form.
        /// </summary>
        public static bool Choose(Form f, string path)
        {
            FieldInfo owner = f.GetType().GetField("owner", Any);
            object dialog = owner == null ? null : owner.GetValue(f);
            if (dialog is FileDialog)
            {
                Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Get<Button>(dialog, "openSaveButton").PerformClick();
                return true;
            }
            if (dialog is FolderBrowserDialog)
            {
                ((FolderBrowserDialog)dialog).SelectedPath = path;
                f.DialogResult = DialogResult.OK;
                return true;
            }
            return false;
        }

        /// <summary>Sets a field of an object (what a handler not run in a test would have set).</summary>
        public static void Set(object obj, string name, object value)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null)
                {
                    f.SetValue(obj, value);
                    return;
                }
            }
            throw new MissingFieldException(name);
        }

        /// <summary>The tab of this window's current content is closed with its close button.</summary>
        public static void CloseTab(WindowContent w)
        {
            Control tabs = w.Controls[0];
            Run(() => Call(tabs, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, tabs.ClientSize.Width - 4, 4, 0)));
        }

        /// <summary>The first node below nodes whose text is text, searched depth-first.</summary>
        public static Node Find(NodeCollection nodes, string text)
        {
            foreach (Node n in nodes)
            {
                Node hit = n.Text == text ? n : Find(n.Nodes, text);
                if (hit != null)
                {
                    return hit;
                }
            }
            return null;
        }

        /// <summary>The catalogue tree of that name docked in the main window's right window.</summary>
        public static TreeControl Tree(frmMain main, string name)
        {
            foreach (Content c in Get<WindowContent>(main, "wc").Contents)
            {
                if (c.Control.Name == name)
                {
                    return (TreeControl)c.Control;
                }
            }
            return null;
        }

        /// <summary>The client Y of the node's row, its folders opened first.</summary>
        public static int RowOf(TreeControl tc, Node node)
        {
            for (Node p = node.Parent; p != null; p = p.Parent)
            {
                p.Expand();
            }
            int y = 0;
            while (tc.GetNodeAt(new Point(40, y)) != node)
            {
                y++;
                Assert.True(y < tc.ClientSize.Height, "node not shown: " + node.Text);
            }
            return y;
        }
    }
}
