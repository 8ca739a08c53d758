/*
 * Tests record editing against the MariaDB table rows_person by driving real forms: they set
 * control text, click buttons and then read the table back through TestDb.Scalar. PersonDialog,
 * PersonControl and PersonEntityDialog bind the same columns in three ways: a modal-style dialog,
 * a control embedded in a form, and a dialog over an in-memory entity. Hook lets a test run extra
 * SQL inside each save's transaction, so a failing statement can show that the save is rolled back
 * and its row lock released. The constructor recreates the table empty before every test, so keys
 * start at 1 unless a test inserts rows first.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using Allador.Data.Common;
using Allador.Data.Common.Entities;
using Allador.Windows.Controls.Db;
using Xunit;

namespace Allador.Windows.Forms.Db.Tests
{
	/// <summary>
	/// A record dialog on rows_person: name (max. 20, required) and born (a date, nullable).
	/// </summary>
	class PersonDialog : CDbDialog
	{
		public readonly CDbTextBox TextName = new CDbTextBox();
		public readonly CDbDateControl Born = new CDbDateControl();
		/// <summary>
		/// Read only by Bind, so it must be set before the dialog initializes; Open sets it in the
		/// object initializer, before Show.
		/// </summary>
		public bool Locking;
		/// <summary>
		/// When null, Hook.Run does nothing; otherwise the statement runs after the insert or
		/// update, inside the same transaction.
		/// </summary>
		public string AfterSaveSql;

		public PersonDialog()
		{
			Controls.Add(TextName);
			Controls.Add(Born);
		}

		public Button Ok { get { return buttonOk; } }
		public Button SaveAndNew { get { return buttonSaveAndNew; } }
		public Button SaveAndEdit { get { return buttonSaveAndEdit; } }

		/// <summary>
		/// Declares the key and both data columns before binding controls to them by name. The
		/// third argument is the nullable flag: name (false) rejects an empty entry, while born
		/// (true) stores an empty entry as NULL.
		/// </summary>
		void Bind()
		{
			AddKeyElement("id", typeof(int));
			AddDataElement("name", typeof(string), false);
			AddDataElement("born", typeof(DateTime), true);
			if (Locking)
			{
				// These are the columns that optimistic locking reads and writes;
				// OptimisticLock_ComparesTheStoredDateAtWholeSecondsAfterEachSave shows changed_by
				// receiving Environment.UserName after a save.
				EnableOptimisticLocking("changed_by", "changed_at");
			}
			// 20 matches VARCHAR(20): a 21-character name puts the box into ErrorState and blocks
			// the save.
			AddControl(TextName, "name", 20);
			AddControl(Born, "born");
		}

		/// <summary>
		/// Both init paths call Bind first, so the elements and controls exist before the base
		/// class loads or prepares the record.
		/// </summary>
		protected override bool InitNew()
		{
			Bind();
			return base.InitNew();
		}

		protected override bool InitEdit()
		{
			Bind();
			return base.InitEdit();
		}

		protected override bool OnAfterInsertDb(DbTransaction dbTransaction)
		{
			return Hook.Run(AfterSaveSql, dbTransaction);
		}

		protected override bool OnAfterUpdateDb(DbTransaction dbTransaction)
		{
			return Hook.Run(AfterSaveSql, dbTransaction);
		}
	}

	/// <summary>
	/// An after-save hook that writes more in the save's transaction.
	/// </summary>
	static class Hook
	{
		/// <summary>
		/// Runs on the transaction's own connection, so the statement commits or rolls back
		/// together with the save. It returns true or throws; an exception from ExecuteNonQuery
		/// propagates to the save, which the failing-hook test relies on.
		/// </summary>
		public static bool Run(string sSql, DbTransaction dbTransaction)
		{
			if (sSql != null)
			{
				DbCommand command = dbTransaction.Connection.CreateCommand();
				command.Transaction = dbTransaction;
				command.CommandText = sSql;
				command.ExecuteNonQuery();
			}
			return true;
		}
	}

	/// <summary>
	/// The same record embedded in a form; it saves on its own or in the caller's transaction.
	/// </summary>
	class PersonControl : UCDbDialog
	{
		public readonly CDbTextBox TextName = new CDbTextBox();
		public string AfterSaveSql;

		public PersonControl()
		{
			Controls.Add(TextName);
		}

		/// <summary>
		/// Binds, then picks InitNew or InitEdit from Operation. The tests call it only after the
		/// hosting form is shown.
		/// </summary>
		public bool Init()
		{
			AddKeyElement("id", typeof(int));
			AddDataElement("name", typeof(string), false);
			AddControl(TextName, "name");
			return Operation == CDbDialog.DbOperation.eNew ? InitNew() : InitEdit();
		}

		public bool Save()
		{
			// Saves through the control's own factory connection, with no caller transaction.
			return SaveDb();
		}

		public bool Save(DbTransaction dbTransaction)
		{
			// Chooses insert or update from Operation and writes inside the caller's transaction,
			// so nothing is visible to other connections until the caller commits.
			return Operation == CDbDialog.DbOperation.eNew ? InsertDb(dbTransaction) : UpdateDb(dbTransaction);
		}

		protected override bool OnAfterInsertDb(DbTransaction dbTransaction)
		{
			return Hook.Run(AfterSaveSql, dbTransaction);
		}

		protected override bool OnAfterUpdateDb(DbTransaction dbTransaction)
		{
			return Hook.Run(AfterSaveSql, dbTransaction);
		}
	}

	class PersonEntity : CEntityBase
	{
		public readonly CDbValueString NameValue = new CDbValueString("name", false);
		public readonly CDbValueDateTime BornValue = new CDbValueDateTime("born", true);

		public override string TableName { get { return "rows_person"; } }

		public override CDbValueBase GetDbValue(string sAttributeName)
		{
			// Only "name" and "born" resolve; any other attribute name gives null.
			return sAttributeName == "name" ? NameValue : sAttributeName == "born" ? (CDbValueBase)BornValue : null;
		}
	}

	class PersonEntityDialog : CEntityDialog
	{
		public readonly CDbTextBox TextName = new CDbTextBox();
		public readonly CDbDateControl Born = new CDbDateControl();

		public PersonEntityDialog()
		{
			Controls.Add(TextName);
			Controls.Add(Born);
		}

		protected override bool InitEdit()
		{
			// The limit of 10 is tighter than the column's 20: "Anna-Katharina" (14 characters) is
			// refused while "Anka" is accepted.
			AddControl(TextName, "name", 10);
			AddControl(Born, "born");
			return base.InitEdit();
		}
	}

	public class RowTests
	{
		static readonly DateTime s_Born = new DateTime(1990, 5, 17);
		/// <summary>
		/// Current-culture short date ("d"): the form in which the date control is expected to
		/// display and accept s_Born.
		/// </summary>
		static readonly string s_BornText = s_Born.ToString("d", CultureInfo.CurrentCulture);

		/// <summary>
		/// xUnit builds a new instance for every test, so each test starts with a freshly created,
		/// empty rows_person.
		/// </summary>
		public RowTests()
		{
			CDbDialog.FadeIn = false;
			TestDb.Scalar("DROP TABLE IF EXISTS rows_person; CREATE TABLE rows_person (id INT PRIMARY KEY, name VARCHAR(20) NOT NULL, born DATE NULL, changed_by VARCHAR(50) NULL, changed_at DATETIME(3) NULL)");
		}

		static string Resource(string sName)
		{
			// Compares against the library's own resource strings for the current UI culture, so
			// assertions follow whatever language the messages are in.
			return new ResourceManager("Allador.Windows.Forms.Db.Properties.Resources", typeof(CDbDialog).Assembly).GetString(sName);
		}

		static void Insert(int nId, string sName, object born = null, string sChangedAt = null)
		{
			// Null arguments reach the database as NULL through Scalar; changed_by is always left
			// NULL here.
			TestDb.Scalar("INSERT INTO rows_person (id, name, born, changed_at) VALUES (@p0, @p1, @p2, @p3)", nId, sName, born, sChangedAt);
		}

		/// <summary>
		/// Fails when an unfinished transaction still holds the row.
		/// </summary>
		static void WriteAtOnce(string sSql)
		{
			// SET STATEMENT ... FOR lowers the InnoDB lock wait to one second for this statement
			// only, so a row lock left by an unfinished transaction makes it fail quickly instead
			// of waiting.
			TestDb.Scalar("SET STATEMENT innodb_lock_wait_timeout = 1 FOR " + sSql);
		}

		static object Column(string sColumn, int nId)
		{
			// The column name is concatenated into the SQL and comes only from the tests.
			// ExecuteScalar gives null when no row matches and DBNull.Value for SQL NULL.
			return TestDb.Scalar("SELECT " + sColumn + " FROM rows_person WHERE id = @p0", nId);
		}

		static PersonDialog Open(CDbDialog.DbOperation eOperation, CDbKey key = null, string sUser = "allador", bool bLocking = false)
		{
			// sUser selects the database account; "allador_ro" is used for the tests without a
			// write grant.
			PersonDialog dialog = new PersonDialog { DbObjectFactory = TestDb.Factory(sUser), Operation = eOperation, TableName = "rows_person", Locking = bLocking };
			if (key != null)
			{
				dialog.DbKey = key;
			}
			// Shown non-modally, so the test can keep setting text and clicking buttons.
			dialog.Show();
			return dialog;
		}

		static CDbRow LockedRow(int nId, bool bLocking = true)
		{
			// A bare row without a dialog, used to call IsLocked and UpdateDb directly.
			CDbRow row = new CDbRow { TableName = "rows_person", DbObjectFactory = TestDb.Factory(), DbKey = new CDbKey("id", nId) };
			row.AddDataElement("name", typeof(string), false);
			row.AddDataElement("changed_by", typeof(string), true);
			((CDbValueDateTime)row.AddDataElement("changed_at", typeof(DateTime), true)).DateTimeFormat = CDbValueDateTime.DtFormat.dtSecond;
			if (bLocking)
			{
				// With bLocking false the row does not compare stamps, so IsLocked is expected to
				// return false even after the stored stamp has moved.
				row.EnableOptimisticLocking("changed_by", "changed_at");
			}
			Assert.True(row.SelectDb());
			return row;
		}

		[Fact]
		public void NewRecord_OkValidatesAndInsertsWithTheNextKey()
		{
			// With id 4 already stored, the new record is expected to get the next key, 5.
			Insert(4, "Old");
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eNew))
			{
				dialog.TextName.Text = "Anna";
				// An unparsable date flags the date control and blocks the save; the count stays
				// at the one pre-inserted row.
				dialog.Born.Text = "no date";
				dialog.Ok.PerformClick();
				Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
				Assert.True(dialog.Born.ErrorState);
				Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM rows_person")));

				dialog.Born.Text = s_BornText;
				dialog.Ok.PerformClick();
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				Assert.Equal("Anna", Column("name", 5));
				Assert.Equal(s_Born, Column("born", 5));
			}
		}

		[Fact]
		public void EditRecord_ShowsTheRowAndWritesOnlyChanges()
		{
			Insert(1, "Anna", s_Born);
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eEdit, new CDbKey("id", 1)))
			{
				Assert.Equal("Anna", dialog.TextName.Text);
				Assert.Equal(s_BornText, dialog.Born.Text);
				// Changes name behind the dialog; saving without edits must leave 'Other', proving
				// that unchanged fields are not written.
				TestDb.Scalar("UPDATE rows_person SET name = 'Other' WHERE id = 1");
				dialog.Ok.PerformClick();
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				Assert.Equal("Other", Column("name", 1));
			}
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eEdit, new CDbKey("id", 1)))
			{
				dialog.TextName.Text = "Berta";
				// An empty date on the nullable born column is saved as NULL.
				dialog.Born.Text = string.Empty;
				dialog.Ok.PerformClick();
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				Assert.Equal("Berta", Column("name", 1));
				Assert.Equal(DBNull.Value, Column("born", 1));
			}
		}

		[Fact]
		public void SaveAndNewThenSaveAndEdit_ReloadTheDialogAndCancelClosesWithOk()
		{
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eNew))
			{
				dialog.TextName.Text = "Anna";
				// On an empty table the first insert gets id 1, and the dialog resets to a blank
				// new record.
				dialog.SaveAndNew.PerformClick();
				Assert.Equal("Anna", Column("name", 1));
				Assert.Equal(CDbDialog.DbOperation.eNew, dialog.Operation);
				Assert.Equal(string.Empty, dialog.TextName.Text);

				dialog.TextName.Text = "Berta";
				// The second insert gets id 2, and the dialog switches to editing that row.
				dialog.SaveAndEdit.PerformClick();
				Assert.Equal("Berta", Column("name", 2));
				Assert.Equal(CDbDialog.DbOperation.eEdit, dialog.Operation);
				Assert.Equal(2, dialog.DbKey.GetDbValue("id").Value);
				Assert.Equal("Berta", dialog.TextName.Text);

				// Because records were saved, the test expects closing with Cancel to still report
				// OK.
				dialog.DialogResult = DialogResult.Cancel;
				dialog.Close();
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
			}
		}

		[Fact]
		public void WithoutTheWriteGrant_FieldsAreReadOnlyAndOkIsDisabled()
		{
			Insert(1, "Anna");
			// no factory: the permission lookup throws during Load
			PersonDialog noFactory = new PersonDialog { Operation = CDbDialog.DbOperation.eNew, TableName = "rows_person" };
			noFactory.Show();
			// Two dialogs use the read-only account (one for edit, one for new), and the third has
			// no factory. Each of them is expected to lock its fields and disable Ok.
			foreach (PersonDialog dialog in new[] { Open(CDbDialog.DbOperation.eEdit, new CDbKey("id", 1), "allador_ro"), Open(CDbDialog.DbOperation.eNew, null, "allador_ro"), noFactory })
			{
				using (dialog)
				{
					Assert.True(dialog.TextName.ReadOnly);
					Assert.True(dialog.Born.ReadOnly);
					Assert.False(dialog.Ok.Enabled);
				}
			}
		}

		[Fact]
		public void OptimisticLocking_DoesNotOverwriteSomeoneElsesSave()
		{
			Insert(1, "Anna", null, "2020-01-01 10:00:00");
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eEdit, new CDbKey("id", 1), bLocking: true))
			using (TraceCapture trace = new TraceCapture())
			{
				// Moves changed_at past the stamp the dialog loaded (2020), so its save must be
				// refused with the locked message and 'Other' must stay.
				TestDb.Scalar("UPDATE rows_person SET name = 'Other', changed_at = '2021-01-01 10:00:00' WHERE id = 1");
				dialog.TextName.Text = "Mine";
				dialog.Ok.PerformClick();
				Assert.Contains(Resource("IDS_OPTIMISTIC_LOCKING_IS_LOCKED"), trace.Text);
				Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
				Assert.Equal("Other", Column("name", 1));
			}
		}

		[Fact]
		public void EmbeddedRecord_SavesOnItsOwnConnectionAndInTheCallersTransaction()
		{
			using (Form form = new Form())
			{
				PersonControl first = new PersonControl { DbObjectFactory = TestDb.Factory(), Operation = CDbDialog.DbOperation.eNew, TableName = "rows_person" };
				PersonControl second = new PersonControl { DbObjectFactory = TestDb.Factory(), Operation = CDbDialog.DbOperation.eNew, TableName = "rows_person" };
				form.Controls.Add(first);
				form.Controls.Add(second);
				form.Show();
				Assert.True(first.Init());
				Assert.True(second.Init());

				first.TextName.Text = "Anna";
				// The first save inserts id 1; after Operation is switched to eEdit, the next save
				// updates that same row.
				Assert.True(first.Save());
				first.Operation = CDbDialog.DbOperation.eEdit;
				first.TextName.Text = "Anne";
				Assert.True(first.Save());
				Assert.Equal("Anne", Column("name", 1));

				using (DbConnection connection = TestDb.Factory().CreateConnection())
				{
					connection.Open();
					DbTransaction tx = connection.BeginTransaction();
					second.TextName.Text = "Carl";
					Assert.True(second.Save(tx));
					first.TextName.Text = "Anja";
					Assert.True(first.Save(tx));
					// Read on another connection before the commit: second's insert (id 2) is not
					// visible yet, and first still shows its committed "Anne".
					Assert.Null(Column("name", 2));
					Assert.Equal("Anne", Column("name", 1));
					tx.Commit();
				}
				Assert.Equal("Carl", Column("name", 2));
				Assert.Equal("Anja", Column("name", 1));
			}
		}

		[Fact]
		public void EntityDialog_ShowsTheEntityAndWritesValidEntriesBack()
		{
			PersonEntity entity = new PersonEntity();
			entity.NameValue.Value = "Anna";
			entity.BornValue.Value = s_Born;
			using (PersonEntityDialog dialog = new PersonEntityDialog { DbObjectFactory = TestDb.Factory(), Entity = entity, Operation = CDbDialog.DbOperation.eEdit })
			{
				dialog.Show();
				Assert.Equal("Anna", dialog.TextName.Text);
				Assert.Equal(s_BornText, dialog.Born.Text);
				Button ok = Modal.Find<Button>(dialog, "buttonOk");

				dialog.TextName.Text = "Anna-Katharina";
				ok.PerformClick();
				// The 14-character name fails the dialog's limit of 10, so Ok must not copy
				// anything into the entity.
				Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
				Assert.False(entity.Modified);

				dialog.TextName.Text = "Anka";
				dialog.Born.Text = string.Empty;
				ok.PerformClick();
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				Assert.Equal("Anka", entity.NameValue.Value);
				Assert.Null(entity.BornValue.Value);
				Assert.True(entity.Modified);
			}
		}

		[Fact]
		public void EntityDialog_IsReadOnlyWithoutEstablishedPermissionAndForNoOperation()
		{
			PersonEntity entity = new PersonEntity();
			entity.NameValue.Value = "Anna";
			// no factory: the permission lookup throws during Load
			using (PersonEntityDialog dialog = new PersonEntityDialog { Entity = entity, Operation = CDbDialog.DbOperation.eEdit })
			{
				dialog.Show();
				Assert.Equal("Anna", dialog.TextName.Text);
				Assert.True(dialog.TextName.ReadOnly);
				Assert.False(Modal.Find<Button>(dialog, "buttonOk").Enabled);
			}
			using (TraceCapture trace = new TraceCapture())
			using (PersonEntityDialog dialog = new PersonEntityDialog { DbObjectFactory = TestDb.Factory(), Entity = entity, Operation = CDbDialog.DbOperation.eNone })
			{
				dialog.Show();
				Assert.False(Modal.Find<Button>(dialog, "buttonOk").Enabled);
				Assert.Empty(trace.Lines);
			}
		}

		[Fact]
		public void FailingSaveHook_RollsBackAndReleasesTheConnection()
		{
			// rows_missing does not exist, so the hook always throws inside the save's
			// transaction.
			const string sFailing = "INSERT INTO rows_missing VALUES (1)";
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eNew))
			{
				dialog.AfterSaveSql = sFailing;
				dialog.TextName.Text = "Anna";
				dialog.Ok.PerformClick();
				Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
			}
			// Succeeds only if the failed insert of id 1 was rolled back and its lock released; a
			// leftover row would give a duplicate key error, and a held lock would time out.
			WriteAtOnce("INSERT INTO rows_person (id, name) VALUES (1, 'Other')");
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eEdit, new CDbKey("id", 1)))
			{
				dialog.AfterSaveSql = sFailing;
				dialog.TextName.Text = "Mine";
				dialog.Ok.PerformClick();
				Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
			}
			// Succeeds only if the failed edit released its row lock.
			WriteAtOnce("UPDATE rows_person SET name = 'Third' WHERE id = 1");
			Assert.Equal("Third", Column("name", 1));

			using (Form form = new Form())
			{
				PersonControl control = new PersonControl { DbObjectFactory = TestDb.Factory(), Operation = CDbDialog.DbOperation.eNew, TableName = "rows_person", AfterSaveSql = sFailing };
				form.Controls.Add(control);
				form.Show();
				Assert.True(control.Init());
				control.TextName.Text = "Anna";
				// Unlike the dialog, the control's Save lets the DbException propagate to the
				// caller.
				Assert.ThrowsAny<DbException>(() => control.Save());
				WriteAtOnce("INSERT INTO rows_person (id, name) VALUES (2, 'Other')");

				control.Operation = CDbDialog.DbOperation.eEdit;
				control.TextName.Text = "Mine";
				Assert.ThrowsAny<DbException>(() => control.Save());
				WriteAtOnce("UPDATE rows_person SET name = 'Third' WHERE id = 2");
				Assert.Equal("Third", Column("name", 2));
			}
		}

		[Fact]
		public void MissingRow_IsTracedAndNotWritten()
		{
			using (TraceCapture trace = new TraceCapture())
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eEdit, new CDbKey("id", 9)))
			{
				Assert.Contains(Resource("IDS_EMPTY_RESULTSET"), trace.Text);
				dialog.TextName.Text = "Anna";
				dialog.Ok.PerformClick();
				Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
				Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM rows_person")));
			}
		}

		[Fact]
		public void NewKeysAndValueRules_KeyAlreadySetStaysNullableAndMaxLengthHold()
		{
			// A key that is already set on a new record is kept, so the row is stored under id 42
			// and not under a generated key.
			using (PersonDialog dialog = Open(CDbDialog.DbOperation.eNew, new CDbKey("id", 42)))
			{
				// 21 characters exceed the limit of 20, and an empty name fails because name is
				// not nullable.
				dialog.TextName.Text = new string('x', 21);
				dialog.Ok.PerformClick();
				Assert.True(dialog.TextName.ErrorState);
				dialog.TextName.Text = string.Empty;
				dialog.Ok.PerformClick();
				Assert.True(dialog.TextName.ErrorState);
				Assert.NotEqual(DialogResult.OK, dialog.DialogResult);

				dialog.TextName.Text = new string('x', 20);
				dialog.Born.Text = string.Empty;
				dialog.Ok.PerformClick();
				Assert.Equal(DialogResult.OK, dialog.DialogResult);
				Assert.Equal(new string('x', 20), Column("name", 42));
				Assert.Equal(DBNull.Value, Column("born", 42));
			}
		}

		[Fact]
		public void OptimisticLock_ComparesTheStoredDateAtWholeSecondsAfterEachSave()
		{
			Insert(1, "Anna", null, "2020-01-01 10:00:00.000");
			// LockedRow reads changed_at at second precision (dtSecond).
			CDbRow row = LockedRow(1);
			// The stamp changes from 10:00:00.000 to 10:00:00.600, which is still the same whole
			// second, so no lock is reported.
			TestDb.Scalar("UPDATE rows_person SET changed_at = '2020-01-01 10:00:00.600' WHERE id = 1");
			Assert.False(row.IsLocked());

			using (DbConnection connection = TestDb.Factory().CreateConnection())
			{
				connection.Open();
				DbTransaction tx = connection.BeginTransaction();
				row.SetDbValue("name", "Anne");
				Assert.True(row.UpdateDb(tx));
				// Inside the transaction, the row sees its own new stamp. Outside the transaction,
				// the committed old stamp differs from it, so IsLocked reports true until the
				// commit.
				Assert.False(row.IsLocked(tx));
				Assert.True(row.IsLocked());
				tx.Commit();
			}
			Assert.False(row.IsLocked());
			Assert.Equal(Environment.UserName, Column("changed_by", 1));
			Assert.Equal(row.GetDbValue("changed_at").Value, Column("changed_at", 1));

			TestDb.Scalar("UPDATE rows_person SET changed_at = '2030-01-01 10:00:00' WHERE id = 1");
			Assert.True(row.IsLocked());
			// 2030 differs from the row's stamp, so the locking row reports a lock; a row built
			// without locking never does.
			Assert.False(LockedRow(1, false).IsLocked());
		}
	}
}
