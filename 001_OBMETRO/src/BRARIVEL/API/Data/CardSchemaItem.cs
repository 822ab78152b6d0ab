using System;
using System.Collections.Generic;
using OBMETRO.BRARIVEL.API.Data;

namespace OBMETRO.BRARIVEL.API.Data
{
	/// <summary>
	/// Places a tag template at a group, row and column position. Tags may hold several
	/// "&lt;Section:Name&gt;" references.
	/// </summary>
	partial class CardSchemaItem
	{
		bool isMultipleData = false;

		#region Public Properties
		public bool IsMultipleData
		{
			get { return isMultipleData; }
			set { isMultipleData = value; }
		}

		/// <summary>
		/// provides an array of all bracketed data tags in this schema item
		/// </summary>
		public string[] SplitTags()
		{
			List<string> lstTags = new List<string>();
			// Keeps only the parts that contain ':', so the literal text between tags is dropped.
			string[] temp = tags.Split("<>".ToCharArray());

			foreach (string item in temp)
			{
				if (!string.IsNullOrEmpty(item.Trim()) && item.Contains(":")) lstTags.Add(item);
			}
			return lstTags.ToArray();
		}

		/// <summary>
		/// provides a means to identify terms with multiple data items
		/// </summary>
		public bool HasMultpleTags
		{
			get
			{
				int opens = 0;
				int closes = 0;
				
				foreach (char item in Tags.ToCharArray())
				{
							if (item == '<')
							{ opens++; }
							if(item == '>')
							{ closes++; }
				}
				// Needs two or more balanced pairs of brackets. A single tag, or unbalanced
				// brackets, gives false.
				return (closes == opens && closes > 1);
			}
		}
		#endregion

		public override string ToString()
		{
			return string.Format("{0}:{1}:{2}:{3}", group, Row, Column, tags);
		}
	}
}
