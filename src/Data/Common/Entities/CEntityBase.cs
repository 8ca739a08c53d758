namespace Allador.Data.Common.Entities
{
	/// <summary>
	/// An entity edited by CEntityDialog; the caller supplies its table and its values.
	/// </summary>
	public abstract class CEntityBase
	{
		public abstract string TableName { get; }

		/// <summary>
		/// Set when a dialog has written values back into the entity.
		/// </summary>
		public bool Modified { get; set; }

		/// <summary>
		/// The value of the attribute, or null when the entity has none of that name.
		/// </summary>
		public abstract CDbValueBase GetDbValue(string sAttributeName);
	}
}
