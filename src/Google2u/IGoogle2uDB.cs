namespace Google2u {
	/// <summary>
	/// A table of rows looked up by row name.
	/// </summary>
	public interface IGoogle2uDB {
		IGoogle2uRow GetGenRow(string in_RowString);
	}

	/// <summary>
	/// One row of a table; its columns are read by column id.
	/// </summary>
	public interface IGoogle2uRow {
		string GetStringData(string colID);
	}
}
