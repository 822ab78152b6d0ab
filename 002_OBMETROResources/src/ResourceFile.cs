using System;
using System.IO;
using System.Collections.Generic;

namespace OBMETRO.Resources
{
	public class ResourceFile
	{
		#region Private Variables
		
		private string _fileName;
		private ResourceHeader _header;
		private List<Resource> _resources;
		private string _lastError = string.Empty;
		private bool _saved;
		#endregion

		#region Decode
		private void DecodeData(byte[] fileData)
		{
			// The first two bytes give the header text length. The 2-byte length prefix and 2
			// version bytes are then added, so a 4-character text gives a header of 8 bytes.
			int pos = (fileData[0] << 8) + fileData[1] + 4;
			_header = new ResourceHeader(Helper.ByteSubArray(fileData, 0, pos));
			while (pos >= 0 && pos < fileData.Length - 4)
			{
				// Each record is a type byte, a 4-byte big-endian body length, then the body. The
				// +5 covers that prefix.
				int len = (fileData[pos + 1] << 24) + (fileData[pos + 2] << 16) + (fileData[pos + 3] << 8) + (fileData[pos + 4]);
				len += 5;
				byte[] resData = Helper.ByteSubArray(fileData, pos, len);
				// A truncated record ends the read silently, and the resources read so far are
				// kept.
				if (resData.Length <= 0)
				{
					break;
				}
				// A record with an unknown type byte gives no resource and is skipped.
				Resource res = Resource.ResourceFromData(resData);
				if (res != null)
				{
					_resources.Add(res);
				}
				pos += len;
			}
		}
		#endregion
		#region Properties

		public string FileName { get { return _fileName; } }

		public bool HasFileName { get { return !string.IsNullOrEmpty(_fileName); } }


		public bool HasResources { get { return _resources.Count > 0; } }
		public bool IsSaved { get { return _saved; } }

		/// <summary>
		/// Returns a copy of contained resources in this file.
		/// Changing the array will not effect the contents of the file, 
		/// but changing a resource will modify this file.
		/// </summary>
		public Resource[] Resources { get { return _resources.ToArray(); } }

		public string LastError { get { return _lastError; } }



		#endregion

		#region Constructors

		public ResourceFile()
		{
			_header = new ResourceHeader();
			_resources = new List<Resource>();
			_saved = false;
		}

		/// <summary>
		/// The byte-array constructor leaves the file name empty, so SaveFile() without arguments
		/// returns false.
		/// </summary>
		public ResourceFile(byte[] fileData) : this()
		{
			DecodeData(fileData);
			_saved = true;
		}
		public ResourceFile(string fileName) : this()
		{
			_fileName = fileName;
			if (File.Exists(fileName))
			{
				DecodeData(File.ReadAllBytes(fileName));
				_saved = true;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Add a resource to the file.
		/// If a resource with the same name is already added, it will be removed and the new resource added.
		/// </summary>
		/// <param name="res"></param>
		/// <returns>True if added, false if not.</returns>
		public bool AddOrReplaceResource(Resource res)
		{
			if (res == null || res.Type == ResourceType.None)
			{
				return false;
			}
			// The replace looks at type and name, so two resources may share a name if their types
			// differ.
			RemoveResource(res.Type, res.Name);

			_resources.Add(res);
			_saved = false;
			return true;
		}
		/// <summary>
		/// Add a resource to the file.
		/// If a resource with the same name is already added, it will fail.
		/// </summary>
		/// <param name="res"></param>
		/// <returns>True if added, false if not.</returns>
		public bool AddResource(Resource res)
		{
			if (res == null || res.Type == ResourceType.None)
			{
				return false;
			}
			foreach (Resource r in _resources)
			{
				if (r.Type == res.Type && r.Name.Equals(res.Name, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}

			_resources.Add(res);
			_saved = false;
			return true;
		}

		/// <summary>
		/// Matches on name alone and returns the first match of any type.
		/// </summary>
		public Resource FindResource(string name)
		{
			foreach (Resource res in _resources)
			{
				if (res.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					return res;
				}
			}
			return null;
		}
		/// <summary>
		/// Returns a resource with given type and name.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="type">Specifies type of resource.</param>
		/// <returns></returns>
		public Resource FindResource(string name, ResourceType type)
		{
			foreach (Resource res in _resources)
			{
				if (res.Type == type && res.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					return res;
				}
			}
			return null;
		}

		/// <summary>
		/// Load a OBMETROResource from file and return it.
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static ResourceFile Load(string filename)
		{
			ResourceFile sf = new ResourceFile();
			sf.LoadFile(filename);
			return sf;
		}

		/// <summary>
		/// Load resources from file.
		/// </summary>
		/// <param name="filename"></param>
		/// <exception cref="FileNotFoundException" />
		public void LoadFile(string filename)
		{
			if (File.Exists(filename))
			{
				_fileName = filename;
				_resources.Clear();
				DecodeData(File.ReadAllBytes(_fileName));
				_saved = true;
			}
			else
			{
				throw new FileNotFoundException("Error loading OBMETROResource", filename);
			}
		}

		public bool RemoveResource(Resource res)
		{
			return RemoveResource(res.Type, res.Name);
		}
		public bool RemoveResource(ResourceType type, string name)
		{
			int count = _resources.Count;
			int pos = 0;
			// pos is not advanced after a removal, because RemoveAt shifts the next item into the
			// same index. Every match is removed.
			while (pos < _resources.Count)
			{
				Resource r = _resources[pos];
				if (r.Type == type && r.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					_resources.RemoveAt(pos);
					_saved = false;
				}
				else
				{
					pos++;
				}
			}
			return _resources.Count < count;
		}

		#region Save

		/// <summary>
		/// Save changes to file.
		/// </summary>
		/// <returns></returns>
		/// <remarks>if you didn't specify file name for this resourcesFile, it will fail.</remarks>
		public bool SaveFile()
		{
			return !string.IsNullOrEmpty(_fileName) && SaveFile(_fileName);
		}

		/// <summary>
		/// Save changes to a new file. Save As.
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public bool SaveFile(string filename)
		{
			try
			{
				// GetFullPath resolves a bare file name to the current directory, so path is never
				// empty here.
				string path = Path.GetDirectoryName(Path.GetFullPath(filename));
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				// Every block is encoded before the file is opened, so a resource that cannot be
				// encoded leaves the file as it was.
				byte[] data = _header.AsDataBlock;
				foreach (Resource r in _resources)
				{
					data = Helper.ByteArrayCombine(data, r.AsDataBlock);
				}
				// OpenOrCreate does not truncate. SetLength below cuts off any old tail left
				// beyond the new data.
				using (FileStream fs = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write))
				{
					fs.Write(data, 0, data.Length);
					fs.SetLength(fs.Position);
					fs.Flush();

					fs.Close();
					_saved = true;
					return true;
				}
			}
			catch (Exception ex)
			{
				_lastError = ex.Message;
			}
			return false;
		}
		#endregion

		#endregion
	}
}
