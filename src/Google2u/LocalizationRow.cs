using System;

namespace Google2u {
	/// <summary>
	/// One text in every language. Column i belongs to the language whose code is Localization's
	/// column code i (the HEADER_CODE row holds the same codes).
	/// </summary>
	public class LocalizationRow : IGoogle2uRow {
		private readonly string[] _Items;

		public LocalizationRow(params string[] items) {
			_Items = items;
		}

		public int Length { get { return _Items.Length; } }

		public string this[int i] { get { return GetStringDataByIndex(i); } }

		/// <summary>
		/// Text of the language with this code; empty for a code no column has.
		/// </summary>
		public string GetStringData(string colID) {
			return GetStringDataByIndex(Array.IndexOf(Localization.ColumnCodes, colID));
		}

		public string GetStringDataByIndex(int i) {
			return i >= 0 && i < _Items.Length ? _Items[i] : string.Empty;
		}
	}
}
