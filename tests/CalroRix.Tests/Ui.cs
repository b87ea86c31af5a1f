using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CalroRix.Tests
{
    // Runs the forms on one UI thread, as the program does, and reaches their private handlers.
    static class Ui
    {
        public static readonly Type Program = typeof(fmChildform).Assembly.GetType("CalroRix.Program");
        static readonly Control invoker = StartThread();

        static Control StartThread()
        {
            Control control = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                // The start's own message loop runs inside this one and quits both when it ends.
                while (true)
                {
                    Application.Run();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            return control;
        }

        public static T Do<T>(Func<T> f)
        {
            return (T)invoker.Invoke(f);
        }

        public static void Do(Action a)
        {
            invoker.Invoke(a);
        }

        public static IAsyncResult Begin(Action a)
        {
            return invoker.BeginInvoke(a);
        }

        // The main window with what the start opens for these arguments.
        public static Form Start(params string[] args)
        {
            return Do(() =>
            {
                Form main = new Form { IsMdiContainer = true, Size = new System.Drawing.Size(1024, 768) };
                main.Show();
                Call(Program, "Open", main, args);
                return main;
            });
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method.Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
        }

        // Answers the first open form that answer takes (it gives a text for it), while a handler
        // shows that form modally; the task ends with that text.
        public static Task<string> Answer(Func<Form, string> answer)
        {
            return Task.Run(() =>
            {
                for (int i = 0; i < 100; i++)
                {
                    string text = Do(() => Application.OpenForms.Cast<Form>().Select(answer).FirstOrDefault(t => t != null));
                    if (text != null)
                    {
                        return text;
                    }
                    Thread.Sleep(100);
                }
                throw new TimeoutException("no dialog");
            });
        }

        // Closes the next message box and gives its text.
        public static Task<string> AnswerMessage()
        {
            return Answer(f => f.GetType().Name == "MessageBoxForm" ? Close(f, Get<string>(f, "msgbox_text")) : null);
        }

        // Presses this button of the next common dialog.
        public static Task<string> AnswerDialog(string button)
        {
            return Answer(f => f.GetType().Name == "DialogForm" ? Press(f, button) : null);
        }

        // Answers the next file dialog with this file.
        public static Task<string> AnswerFile(string file)
        {
            return Answer(f =>
            {
                ComboBox name = f.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (f.GetType().Name != "DialogForm" || name == null)
                {
                    return null;
                }
                name.Text = file;
                return Press(f, "Save");
            });
        }

        static string Press(Form dialog, string button)
        {
            dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
            return dialog.Text;
        }

        // A curve's points as "dd.MM.yyyy HH:mm value".
        public static string[] Points(ZedGraph.CurveItem curve)
        {
            return Enumerable.Range(0, curve.Points.Count).Select(i => DateTime.FromOADate(curve.Points[i].X).ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) + " " + curve.Points[i].Y.ToString(CultureInfo.InvariantCulture)).ToArray();
        }

        static string Close(Form form, string text)
        {
            form.Close();
            return text;
        }
    }
}
