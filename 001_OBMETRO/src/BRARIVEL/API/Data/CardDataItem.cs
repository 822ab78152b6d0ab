/*
 * A node of the parsed card data tree: either a value leaf or a section holding a child CardData.
 * Each node links up to its parent section, so full paths and the root can be worked out.
 */
namespace OBMETRO.BRARIVEL.API.Data
{
	class CardDataItem
	{
		string _name;
		string _value;
		CardData _items;
		int _depth;
		CardDataItem _parent;

		public override string ToString()
		{
			return string.Format("CardDataItem({0},{1},{2},{3},{4})",
				_name, _value,
				_items == null ? "null" : _items.Count.ToString(),
				_depth,
				_parent == null ? "null" : _parent.Name);
		}

		public CardDataItem(string name, string value, int depth, CardDataItem parent)
		{
			_name = name;
			_value = value;
			_depth = depth;
			_parent = parent;
		}

		public CardDataItem(string name, CardData items, int depth, CardDataItem parent)
		{
			_name = name;
			_items = items;
			_depth = depth;
			_parent = parent;
		}

		#region Public Properties
		public string Name
		{
			get { return _name; }
		}

		public string Value
		{
			get { return _value; }
		}

		public CardData Items
		{
			get { return _items; }
			set { _items = value; }
		}

		public int Depth
		{
			get { return _depth; }
		}

		/// <summary>
		/// False for value leaves and for sections with no children, so path searches stop there.
		/// </summary>
		public bool HasItems
		{
			get { return (_items != null) && (_items.Count > 0); }
		}

		public CardDataItem Parent
		{
			get { return _parent; }
		}

		public string FullName
		{
			get
			{
				// Recurses up through the parents: a Line under Back under Card gives
				// Card:Back:Line.
				if (_parent != null) return Parent.FullName + ":" + _name;
				return _name;
			}
		}

		public CardDataItem RootItem
		{
			get
			{
				if (_parent == null) return this;
				return _parent.RootItem;
			}
		}
		#endregion
	}
}
