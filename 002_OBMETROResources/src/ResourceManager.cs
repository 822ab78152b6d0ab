/*
 * Static lookup of images, text and data by file name and resource name. OpenFile keeps each
 * ResourceFile it loads in a shared list and returns the cached one on later calls, matching names
 * case-insensitively, so a file is read from disk once and later changes on disk are not seen.
 * Each lookup returns null when the file, or a resource of that type and name, is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace OBMETRO.Resources
{
	public static class ResourceManager
	{
		private static List<ResourceFile> _files = new List<ResourceFile>();

		private static ResourceFile OpenFile(string fileName)
		{
			foreach (ResourceFile resFile in _files)
			{
				// Compares the path string as given, so two spellings of the same path load the
				// file twice.
				if (resFile.FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase))
				{
					return resFile;
				}
			}

			if (File.Exists(fileName))
			{
				ResourceFile resFile = ResourceFile.Load(fileName);
				_files.Add(resFile);
				return resFile;
			}
			return null;
		}

		public static System.Drawing.Image ImageFromResource(string fileName, string imageName)
		{
			ResourceFile resFile = OpenFile(fileName);
			System.Drawing.Image img = null;
			if (resFile != null)
			{
				Resource res = resFile.FindResource(imageName, ResourceType.Image);
				if (res != null)
				{
					img = ((ImageResource)res).Image;
				}
			}
			return img;
		}
		public static string TextFromResource(string fileName, string textName)
		{
			ResourceFile resFile = OpenFile(fileName);
			string txt = null;
			if (resFile != null)
			{
				Resource res = resFile.FindResource(textName, ResourceType.Text);
				if (res != null)
				{
					txt = ((TextResource)res).Text;
				}
			}
			return txt;
		}
		public static byte[] DataFromResource(string fileName, string dataName)
		{
			ResourceFile resFile = OpenFile(fileName);
			byte[] data = null;
			if (resFile != null)
			{
				Resource res = resFile.FindResource(dataName, ResourceType.Data);
				if (res != null)
				{
					data = ((DataResource)res).Data;
				}
			}
			return data;
		}

	}
}
