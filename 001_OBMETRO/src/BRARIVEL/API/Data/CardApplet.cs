namespace OBMETRO.BRARIVEL.API.Data
{
	class CardApplet
	{
		string _name;
		byte[] _aid;
		int key;
		CardSchema schema;
		CardData data;
		byte major;
		byte minor;
		string textData;
		bool isBRARIVEL;

		public CardApplet()
		{ }

		#region Public Properties

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public byte[] AID
		{
			get { return _aid; }
			set { _aid = value; }
		}

		public int Key
		{
			get { return key; }
			set { key = value; }
		}

		/// <summary>
		/// Also pushes the data into the schema, if one is already set. A schema set later does not
		/// receive it.
		/// </summary>
		public CardData Data
		{
			get { return data; }
			set 
			{ 
				data = value;
				if(schema != null) schema.DataList = data;
			}
		}

		public CardSchema Schema
		{
			get { return schema; }
			set { schema = value; }
		}

		public byte VersionMajor
		{
			get { return major; }
			set { major = value; }
		}
		public byte VersionMinor
		{
			get { return minor; }
			set { minor = value; }
		}

		public string TextData
		{
			get { return textData; }
			set { textData = value; }
		}
		
        /// <summary>
        /// Indicates whether this is a BRARIVEL cardbuilder applet. True for BRARIVEL cards, False for other applets.
        /// </summary>
        /// <returns>Returns whether or not a BRARIVEL card/applet.</returns>
		public bool IsBRARIVEL
		{
			get { return isBRARIVEL; }
			set { isBRARIVEL = value; }
		}

        /// <summary>
        /// Indicates whether this applet contains XML data. True for applets containing XML data.
        /// </summary>
        /// <returns>Returns whether this applet contains XML data.</returns>
		public bool IsXML
		{
			// Any non-null text, even an empty string, counts as XML.
			get { return (textData != null); }
		}

		#endregion
	}
}
