using System.Collections.Generic;

namespace MelleZo
{
	/// <summary>
	/// Holds a name, an ID and a list of translation tables. The list is null when the object is
	/// built with the parameterless constructor.
	/// </summary>
	class TranslateMethod
	{

		public string Name {get; set;}
		public int ID { get; set; }
		private List<TranslateTable> tableList;

		public TranslateMethod() { }
		public TranslateMethod(List<TranslateTable> tableList)
		{
			this.tableList = tableList;
		}

		/// <summary>
		/// Returns the list instance passed in, not a copy, so callers that change it also change
		/// this object's tables.
		/// </summary>
		public List<TranslateTable> getTables()
		{
			return tableList;
		}

	}
}
