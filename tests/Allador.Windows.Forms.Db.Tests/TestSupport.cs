using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Allador.Data.Common;
using Xunit;

// The tests share one database and drive Windows Forms: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Allador.Windows.Forms.Db.Tests
{
	/// <summary>
	/// The MariaDB database that setup.sql creates.
	/// </summary>
	static class TestDb
	{
		public const string Provider = "MySql.Data.MySqlClient";
		public const string Password = "allador";

		public static string ConnectionString(string sUser = "allador", string sPassword = Password)
		{
			return "Data Source=127.0.0.1;Initial Catalog=allador_test;User ID=" + sUser + ";Password=" + sPassword;
		}

		public static CDbObjectFactory Factory(string sUser = "allador")
		{
			CDbObjectFactory factory = new CDbObjectFactory();
			Assert.True(factory.Initialize(Provider, ConnectionString(sUser)), factory.LastErrorMessage);
			return factory;
		}

		/// <summary>
		/// Runs the statements as the user allador; the arguments are @p0, @p1, ... of each.
		/// Returns the first column of the first row of the last one.
		/// </summary>
		public static object Scalar(string sSql, params object[] args)
		{
			using (DbConnection connection = Factory().CreateConnection())
			{
				connection.Open();
				DbCommand command = connection.CreateCommand();
				command.CommandText = sSql;
				for (int i = 0; i < args.Length; i++)
				{
					DbParameter parameter = command.CreateParameter();
					parameter.ParameterName = "@p" + i;
					parameter.Value = args[i] ?? DBNull.Value;
					command.Parameters.Add(parameter);
				}
				return command.ExecuteScalar();
			}
		}
	}

	/// <summary>
	/// Answers the modal windows (message boxes, dialogs) that an action opens: each one that
	/// opens goes, in order, to the next answer, which must close it.
	/// </summary>
	static class Modal
	{
		public static void Run(Action action, params Action<Form>[] answers)
		{
			HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			int nNext = 0;
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !seen.Contains(f));
				if (form != null && nNext < answers.Length)
				{
					seen.Add(form);
					answers[nNext++](form);
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			Assert.Equal(answers.Length, nNext);
		}

		/// <summary>
		/// Closes a message box with the result, after adding its text to texts.
		/// </summary>
		public static Action<Form> Answer(DialogResult result, List<string> texts = null)
		{
			return form =>
			{
				texts?.Add(MessageText(form));
				form.DialogResult = result;
			};
		}

		/// <summary>
		/// The text of one of Mono's message boxes.
		/// </summary>
		public static string MessageText(Form messageBox)
		{
			FieldInfo field = messageBox.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
			return field == null ? messageBox.Text : (string)field.GetValue(messageBox);
		}

		/// <summary>
		/// A control of a form by its designer name.
		/// </summary>
		public static T Find<T>(Control parent, string sName) where T : Control
		{
			return (T)parent.Controls.Find(sName, true).Single();
		}
	}

	/// <summary>
	/// Collects what goes out through System.Diagnostics.Trace while it lives.
	/// </summary>
	sealed class TraceCapture : TraceListener
	{
		public readonly List<string> Lines = new List<string>();

		public TraceCapture()
		{
			Trace.Listeners.Add(this);
		}

		public string Text
		{
			get { return string.Join("\n", Lines); }
		}

		public override void Write(string sMessage)
		{
		}

		public override void WriteLine(string sMessage)
		{
			Lines.Add(sMessage);
		}

		protected override void Dispose(bool disposing)
		{
			Trace.Listeners.Remove(this);
			base.Dispose(disposing);
		}
	}
}
