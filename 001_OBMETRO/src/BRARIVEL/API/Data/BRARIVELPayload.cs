/*
 * Holds the state of one card read: the applets found, the applet being worked on, the parsed card
 * data, image and schema, MiFare identifiers for cache checks and lists of block sizes. Most
 * members are plain get/set pairs over their fields. AppletsContainNoData scans the applet list,
 * and the image getter depends on the licence.
 */
using System;
using System.Collections.Generic;
using OBMETRO.BRARIVEL.API.Data;

namespace OBMETRO.BRARIVEL.API.Data
{
	class BRARIVELPayload : DataPayload
	{
		List<CardApplet> _applets;
		const string SOFTWARE_LOCATION = "http://www.card-software.example";

		BRARIVELData _brarivelData;
		byte[] _brarivelImage;
		CardSchema _brarivelSchema;

		CardApplet _currentApplet = null;

		System.Version _pluginVer;

		int _appletNo = -1;
		bool _saveData = false;

		uint _miFareUID;
		uint _miFareID_0;
		uint _miFareID_1;

		/// <summary>
		/// These lists stay null until a caller assigns them; nothing in this class creates them.
		/// </summary>
		List<ushort> _imageSizes; 
		List<ushort>  _schemaSizes; 
		List<ushort>  _textSizes;

		#region Public Properties
		#region Number Identifers
		#region Applet Numbers - Used for Keys
		internal int AppletNo
		{
			get { return _appletNo; }
			set { _appletNo = value; }
		}

		internal bool SaveData
		{
			get { return _saveData; }
			set { _saveData = value; }
		}
		#endregion

		#region UID's - used in Cache Checks
		internal uint MiFareUID
		{
			get { return _miFareUID; }
			set { _miFareUID = value; }
		}

		internal uint MiFareID0
		{
			get { return _miFareID_0; }
			set { _miFareID_0 = value; }
		}

		internal uint MiFareID1
		{
			get { return _miFareID_1; }
			set { _miFareID_1 = value; }
		}
		#endregion
		#endregion

		internal System.Version PluginVersion
		{
			get { return _pluginVer; }
			set { _pluginVer = value; }
		}

		internal string SoftwareLocation
		{
			get { return SOFTWARE_LOCATION; }
		}

		#region Block Sizes
		internal List<ushort> ImageBlockSizes
		{
			get { return _imageSizes; }
			set { _imageSizes = value; }
		}

		internal List<ushort> SchemaBlockSizes
		{
			get { return _schemaSizes; }
			set { _schemaSizes = value; }
		}

		internal List<ushort> TextBlockSizes
		{
			get { return _textSizes; }
			set { _textSizes = value; }
		}
		#endregion

		internal List<CardApplet> Applets
		{
			get { return _applets; }
			set { _applets = value; }
		}

		internal bool AppletsContainNoData
		{
			get
			{
				// Returns false at the first applet with a non-empty data list. An empty list, or
				// applets that are all null or carry null or empty data, give true.
				foreach (CardApplet item in _applets)
				{
					if (item != null && item.Data != null && item.Data.Count > 0) return false;
				}
				return true;
			}
		}

		internal BRARIVELData brarivelData
		{
			get { return _brarivelData; }
			set { _brarivelData = value; }
		}

		internal byte[] brarivelImage
		{
			get
			{
				// The stored image is returned only when the licence extras contain showimage=true
				// in any letter case. Otherwise the embedded cardimage resource is read, whatever
				// was set.
				if (Licencing.Licence.Extras.ToLower().Contains("showimage=true")) return _brarivelImage;
				return Helpers.DataFromImageResource(System.Reflection.Assembly.GetExecutingAssembly(), "cardimage");
			}
			set { _brarivelImage = value; }
		}

		internal CardSchema brarivelSchema
		{
			get { return _brarivelSchema; }
			set { _brarivelSchema = value; }
		}

		internal CardApplet CurrentApplet
		{
			get { return _currentApplet; }
			set { _currentApplet = value; }
		}
		#endregion

		#region Constructors
		public BRARIVELPayload() :
			base()
		{
			// The applet list starts empty so AppletsContainNoData can iterate it at once.
			_applets = new List<CardApplet>();
			_currentApplet = null;
		}
		#endregion
	}
}
