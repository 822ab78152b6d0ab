using System;
using System.Collections.Generic;

namespace OBMETRO.BRARIVEL.API.Data
{
	/// <summary>
	/// A tree of tagged card data. A section becomes an item whose Items holds its children.
	/// </summary>
	class CardData : IList<CardDataItem>
	{
		List<CardDataItem> _dataItems = new List<CardDataItem>();
		string _name = string.Empty;

		private CardData()
		{ }

		/// <summary>
		/// Splits the raw text before each line break and at each "&gt;&lt;" boundary. The split
		/// check starts at index 2, so a boundary at index 1 is not split.
		/// </summary>
		public CardData(string initialData)
		{
			List<string> lst_lines = new List<string>();
			char[] buffer = initialData.ToCharArray();
			int segStart = 0;
			for (int x = 0; x < buffer.Length; x++)
			{
				int y = x - 1;
				if (y > 0)
				{
					if ((buffer[x] == '<' && buffer[y] == '>') || buffer[x] == '\n' || buffer[x] == '\r')
					{
						lst_lines.Add(new string(buffer, segStart, x - segStart));
						segStart = x;
					}
				}
			}
			lst_lines.Add(new string(buffer, segStart, buffer.Length - segStart));

			LoadData(lst_lines.ToArray());
		}

		public CardData(string[] initialData)
		{
			LoadData(initialData);
		}

		void LoadData(string[] initialData)
		{
			int depth = 0;
			_dataItems = new List<CardDataItem>();
			_name = "root";

			for (int z = 0; z < initialData.Length; z++)
			{
				string line = initialData[z];
				// "<a>v</a>" splits into 5 parts, so it is a value. "<a>" splits into 3, so it
				// opens a section. Any other shape is ignored.
				string[] items = line.Split("<>".ToCharArray());

				// is a tag labelled data item
				if (items.Length == 5)
				{
					// Top-level values get depth 0. Sections start at depth 1.
					this.Add(new CardDataItem(items[1], items[2], depth, null));
				}

				// is  a start section marker
				if (items.Length == 3) this.Add(GetSection(initialData, items[1], ref z, depth + 1, null));
			}
		}

		/// <summary>
		/// Reads lines until the first closing tag, whatever its name, and leaves lineNo on that
		/// tag. The caller's loop then steps past it.
		/// </summary>
		CardDataItem GetSection(string[] lines, string sectionName, ref int lineNo, int depth, CardDataItem parent)
		{
			++lineNo;
			CardData myData = new CardData();
			myData.Name = sectionName;

			CardDataItem me = new CardDataItem(sectionName, myData, depth, parent);

			while (lineNo < lines.Length)
			{
				string line = lines[lineNo];
				string[] items = line.Split("<>".ToCharArray());

				// is a tag labelled data item
				if (items.Length == 5)
				{
					// Child values get the section as their parent, so their FullName includes it.
					myData.Add(new CardDataItem(items[1], items[2], depth, me));
				}
				if (items.Length == 3)
				{
					// is an closing section marker - break the loop
					if (items[1].StartsWith("/")) break;
					myData.Add(GetSection(lines, items[1], ref lineNo, depth + 1, me));
				}
				++lineNo;
			}

			return me;
		}

		public int IndexOf(CardDataItem item)
		{
			return (_dataItems.IndexOf(item));
		}

		public void Insert(int index, CardDataItem item)
		{
			_dataItems.Insert(index, item);
		}

		public void RemoveAt(int index)
		{
			_dataItems.RemoveAt(index);
		}

		public CardDataItem this[int index]
		{
			get { return _dataItems[index]; }
			set { _dataItems[index] = value; }
		}

		#region Custom Searchers
		// returns the first item to match this name (case insensitive)
		public int IndexOf(string name)
		{
			CardDataItem item = this[name];
			if (item == null) return -1;
			return this.IndexOf(item);
		}

		// returns the first item to match this name (case insensitive)
		public CardDataItem this[string index]
		{
			get
			{
				foreach (CardDataItem item in _dataItems)
				{
					// Throws if any item has a null name? No, it uses index.Equals, so only a null
					// search string throws.
					if (index.Equals(item.Name, StringComparison.OrdinalIgnoreCase)) return item;
				}
				return null;
			}
		}

		public void Remove(string name)
		{
			CardDataItem item = this[name];
			if (item != null) this.Remove(item);
		}

		/// <summary>
		/// This function uses a colon-separated tag to locate an individual item
		/// </summary>
		/// <param name="tag">string: colon-separated tag (case-insensitive)</param>
		/// <returns>CardDataItem corresponding to found item</returns>
		public CardDataItem GetItem(string tag)
		{
			string[] tags = tag.Split(":".ToCharArray());
			
			CardDataItem retDataItem = Find(tags, 0);

			// if tag comes back empty then return something rather than null
			if (retDataItem == null) return new CardDataItem(tag, string.Empty, 0, null);

			return retDataItem;
		}

		/// <summary>
		/// This function uses a colon-separated tag to locate all items that fulfill the search criteria
		/// </summary>
		/// <param name="tag">string: colon-separated tag (case-insensitive)</param>
		/// <returns>CardDataItem corresponding to found item</returns>
		public CardDataItem[] GetItems(string tag)
		{
			string[] tags = tag.Split(":".ToCharArray());

			return FindAll(tags, 0);
		}

		CardDataItem Find(string[] tags, int position)
		{
			if (position >= tags.Length) return null;

			CardDataItem thisItem = this[tags[position]];
			// A path that goes deeper than a value or an empty section matches nothing.
			if (thisItem != null && (position + 1) < tags.Length) thisItem = thisItem.HasItems ? thisItem.Items.Find(tags, position + 1) : null;

			return thisItem;
		}

		CardDataItem[] FindAll(string[] tags, int position)
		{
			// Returns null for an empty path. AddRange would throw on that, but the recursion
			// always passes a valid position.
			if (position >= tags.Length) return null;

			List<CardDataItem> ret = new List<CardDataItem>();
			foreach (CardDataItem item in _dataItems)
			{
				if (item.Name.Equals(tags[position], StringComparison.OrdinalIgnoreCase))
				{
					if ((position + 1) < tags.Length)
					{
						if(item.HasItems) ret.AddRange(item.Items.FindAll(tags, position + 1));
					}
					else
					{
						ret.Add(item);
					}
				}
			}
			return ret.ToArray();
		}
		#endregion

		#region ICollection<CardDataItem> Members

		public void Add(CardDataItem item)
		{
			_dataItems.Add(item);
		}

		public void Clear()
		{
			_dataItems.Clear();
		}

		public bool Contains(CardDataItem item)
		{
			return _dataItems.Contains(item);
		}

		public void CopyTo(CardDataItem[] array, int arrayIndex)
		{
			_dataItems.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return _dataItems.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public bool Remove(CardDataItem item)
		{
			return _dataItems.Remove(item);
		}

		#endregion

		#region IEnumerable<CardDataItem> Members

		public IEnumerator<CardDataItem> GetEnumerator()
		{
			return _dataItems.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _dataItems.GetEnumerator();
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Contains the name of the card data container/section
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		#endregion
	}
}
