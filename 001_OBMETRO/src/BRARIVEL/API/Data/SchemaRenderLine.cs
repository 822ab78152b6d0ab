/*
 * Renders one schema line against card data as string XML, streamed XML, plain text, a CSV header
 * or a CSV value. The text holds literal pieces and tags in square brackets. A piece counts as a
 * tag only when IsValidTag accepts it, and it is replaced by the value of the matching CardData
 * item. A repeating line instead walks the nested items under the first tag in the line that has
 * children, recursing through every level. Every output is empty while no data is assigned.
 */
using System.Xml;
using System.Text;
using System;

namespace OBMETRO.BRARIVEL.API.Data
{
    class SchemaRenderLine
    {
        int line;
		/// <summary>
		/// -1 marks a line that has no row yet.
		/// </summary>
		int row = -1;
		int indent;
		int maxColumns;

        /// <summary>
        /// Literal text and [tag] placeholders, with '|' between items that shared a row.
        /// </summary>
        public string text = string.Empty;

        /// <summary>
        /// When set, output comes from nested items rather than from tag substitution.
        /// </summary>
        public bool isRepeat;
        public bool isMultiTag;

        public CardData data;

        public int Line
        {
            get
            {
                return line;
            }
            set
            {
                line = value;
            }
        }

		public int Row
		{
			get
			{
				return row;
			}
			set
			{
				row = value;
			}
		}

		public int Indent
		{
			get
			{
				return indent;
			}
			set
			{
				indent = value;
			}
		}

		/// <summary>
		/// This is the maximum number of columns in use on this line (may not be the same as the indent value)
		/// </summary>
		public int MaxColumns
		{
			get
			{
				return maxColumns;
			}
			set
			{
				maxColumns = value;
			}
		}

        /// <summary>
        /// Gives the CSV column heading. For a plain line this is the text before the first '['.
        /// For example, "Qualifications:[Q:L]" splits into "Qualifications:", "Q:L" and "".
        /// </summary>
        public string HeaderText
        {
            get
            {
                if( data != null )
                {
                    if( isRepeat )
                    {
                        string[] Tags = text.Split("[]".ToCharArray());
                        string atag = string.Empty;
                        CardData dataItems = null;
                        CardDataItem dataItem = null;
                        // n_Text counts every non-blank piece, tags included.
                        int n_Tags = 0, n_Text = 0;
                        foreach (string tag in Tags)
                        {
                            if (IsValidTag(tag))
                            {
                                n_Tags++;
                                if (dataItems == null)
                                {
                                    // GetItems scans the whole line text, so this is the nested
                                    // collection of the first tag in the line that has children,
                                    // which need not be this tag.
                                    dataItems = GetItems(tag);
                                }
                                if (dataItem == null)
                                {
                                    dataItem = data.GetItem(tag);
                                }
                                if (atag.Equals(string.Empty)) atag = tag;
                            }
                            if (!string.IsNullOrEmpty(tag.Trim()))
                            {
                                ++n_Text;
                            }
                        }
                        // if we are repeating items but only on a single line ..
                        if (n_Tags == 1 || n_Text == 0)
                        {
                            // With a single tag, the heading is the nested collection's name, then
                            // the item's own name, then the bare tag. With several tags, the
                            // heading is the leading label.
                            if (dataItems != null) // .. and data exists, use the name of the repeat data
                            {
                                return dataItems.Name;
                            }
                            else if (dataItem != null) // .. otherwise use the name of the single item
                            {
                                return dataItem.Name;
                            }
                            return atag;
                        }
                        else
                        {
                            return Tags[0];
                        }
                    }
                    else
                    {
                        string[] Tags = text.Split("[]".ToCharArray());
                        return Tags[0];
                    }
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A plain line drops its leading label and replaces tags that have data by their values,
        /// while tags without data stay as tag text. Example: "Name:[P:N]|[P:S]" with values J and
        /// Smith splits into "Name:", "P:N", "|", "P:S", "" and yields "J|Smith". A repeating line
        /// gives its nested data in the form "[{name:value}...]".
        /// </summary>
        public string Value
        {
            get
            {
                if( data != null )
                {
                    if( isRepeat )
                    {
                        StringBuilder Lines = new StringBuilder();
						RenderCSVDataItems(Lines, GetItems(text));
                        return Lines.ToString();                        
                    }
                    else
                    {                   
                        string[] Tags = text.Split("[]".ToCharArray());
                        for( int nTag=0; nTag<Tags.Length; nTag++ )
                        {
                            string Tag = Tags[nTag];
                            if( IsValidTag(Tag) )
                            {
                                CardDataItem dataItem = data.GetItem(Tag);
                                if( dataItem != null )
                                {
                                       Tags[nTag] = dataItem.Value;
                                }
                            }
                        }
                        string Line = string.Empty;
                        for( int n=1; n<Tags.Length; n++ )
                        {
                            Line += Tags[n];
                        }
                        return Line;
                    }
                }
                return string.Empty;
            }
        }

		/// <summary>
		/// A tag needs a colon that is not the first character and not the last character of the
		/// trimmed piece. "Q:L" qualifies, while the label "Name:" and ":X" do not.
		/// </summary>
		private bool IsValidTag(string tag)
		{
			return tag.Contains(":") && tag.IndexOf(':') > 0 && tag.LastIndexOf(':') < tag.Trim().Length-1;
		}

		private int CountChar(string text, char c)
		{
			int count = 0;
			foreach (char ch in text.ToCharArray())
			{
				if (ch.Equals(c))
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Odd(-3) is false, because % keeps the sign of a negative number and gives -1.
		/// </summary>
		private bool Odd(int num)
		{
			return num % 2 == 1;
		}

        /// <summary>
        /// Looks one level up. For each tag it drops the last colon segment, so "A:B:C" looks up
        /// "A:B". A four-segment tag such as "A:B:C:D" looks up "A:B:C" and then moves to its
        /// Parent. It returns the children of the first match that has any, or null.
        /// </summary>
        private CardData GetParentItems(string LineText)
        {
            string[] Tags = text.Split("[]".ToCharArray());
            foreach (string tag in Tags)
            {
                if (IsValidTag(tag))
                {
					string[] tagElements = tag.Split(':');
					string searchTag = "";
					for (int n=0; n<tagElements.Length - 1; n++)
					{
						searchTag += ":" + tagElements[n];
					}
					searchTag = searchTag.Substring(1);
                    CardDataItem dataItem = data.GetItem(searchTag);
					if (tagElements.Length == 4)
					{
						dataItem = dataItem.Parent;
					}

                    if (dataItem != null && dataItem.HasItems)
                    {
                        return dataItem.Items;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the children of the first tag in the line whose item has any, or null when none
        /// has.
        /// </summary>
        private CardData GetItems(string LineText)
        {
            string[] Tags = text.Split("[]".ToCharArray());
            foreach (string tag in Tags)
            {
                if (IsValidTag(tag))
                {
                    CardDataItem dataItem = data.GetItem(tag);
                    if (dataItem != null && dataItem.HasItems)
                    {
                        return dataItem.Items;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps each collection in square brackets and writes each leaf as {name:value}. An outer
        /// list holding only one list of two leaves gives "[[{a:1}{b:2}]]".
        /// </summary>
        private void RenderCSVDataItems(StringBuilder sb, CardData dataItems)
        {
            if (dataItems != null)
            {
                sb.Append("[");
                foreach (CardDataItem item in dataItems)
                {
                    if (item.HasItems)
                    {
                        RenderCSVDataItems(sb, item.Items);
                    }
                    else
                    {
                        sb.Append("{" + item.Name + ":" + item.Value + "}");
                    }
                }
                sb.Append("]");
            }
        }

        /// <summary>
        /// Writes one element per collection and one per leaf, each on its own line. Unlike the
        /// XmlWriter overload, names go in as they are and are not passed through ConvertToXmlName.
        /// </summary>
        private void RenderXMLDataItems(StringBuilder sb, CardData dataItems)
        {
            if (dataItems != null)
            {
                sb.AppendLine(string.Format("<{0}>", dataItems.Name));
                foreach (CardDataItem item in dataItems)
                {
                    if (item.HasItems)
                    {
                        RenderXMLDataItems(sb, item.Items);
                    }
                    else
                    {
                        sb.AppendLine(string.Format("<{0}>{1}</{0}>", item.Name, item.Value));
                    }
                }
                sb.AppendLine(string.Format("</{0}>", dataItems.Name));
            }
        }

        /// <summary>
        /// Uses the same nesting as the string overload, but names pass through ConvertToXmlName
        /// and the writer handles the values.
        /// </summary>
        private void RenderXMLDataItems(XmlWriter xmlWriter, CardData dataItems)
        {
            if (dataItems != null)
            {
                xmlWriter.WriteStartElement(CardSchema.ConvertToXmlName(dataItems.Name));
                foreach (CardDataItem item in dataItems)
                {
                    if (item.HasItems)
                    {
                        RenderXMLDataItems(xmlWriter, item.Items);
                    }
                    else
                    {
                        xmlWriter.WriteStartElement(CardSchema.ConvertToXmlName(item.Name));
                        xmlWriter.WriteValue(item.Value);
                        xmlWriter.WriteEndElement();
                    }
                }
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// For a plain line, tags are replaced by values and the first literal piece names the
        /// element. Example: "Name:[P:N]" with Smith gives "&lt;Name&gt;Smith&lt;/Name&gt;". A line
        /// made only of tags has no label, so its values come out as bare text.
        /// </summary>
        public string RenderXML()
        {
            StringBuilder line = new StringBuilder();

            if (data != null) // no data, probably a context error so don't process
            {
                if (isRepeat)
                {
                    RenderXMLDataItems(line, GetItems(text));
                }
                else
                {
                    string[] tags = text.Split("[]".ToCharArray());
                    string element = string.Empty;
                    for (int n = 0; n < tags.Length; n++)
                    {
                        string atag = tags[n];
                        if (IsValidTag(atag))
                        {
                            CardDataItem dataItem = data.GetItem(atag);
                            if (dataItem != null)
                            {
                                tags[n] = dataItem.Value;
                            }
                        }
                        else if (element.Length == 0 && atag.Trim().Length > 0)
                        {
                            // The first literal text, normally the label, opens the line's
                            // element, and the closing tag below closes it. Later text stays text.
                            element = CardSchema.ConvertToXmlName(atag);
                            tags[n] = "<" + element + ">";
                        }
                    }
                    StringBuilder Line = new StringBuilder();
                    foreach (string atag in tags)
                    {
                        Line.Append(atag);
                    }
                    if (!Line.ToString().Trim().Equals(string.Empty)) // if there is no data on the line don't bother rendering it
                    {
                        line.AppendLine(element.Length > 0 ? string.Format("{0}</{1}>", Line, element) : Line.ToString());
                    }
                }
            }
            return line.ToString();
        }

        /// <summary>
        /// The line as text: literal text as written and each tag replaced by its value. A
        /// repeating line gives one text line per value of its nested data.
        /// </summary>
        public string RenderLines()
        {
            StringBuilder lines = new StringBuilder();
            if (data != null)
            {
                if (isRepeat)
                {
                    // When no tag in the line has children, the children of the level above are
                    // used instead.
                    RenderTextDataItems(lines, GetItems(text) ?? GetParentItems(text));
                }
                else
                {
                    string[] tags = text.Split("[]".ToCharArray());
                    for (int n = 0; n < tags.Length; n++)
                    {
                        if (IsValidTag(tags[n]))
                        {
                            tags[n] = data.GetItem(tags[n]).Value;
                        }
                    }
                    lines.AppendLine(string.Concat(tags));
                }
            }
            return lines.ToString();
        }

        /// <summary>
        /// Writes leaf values depth-first, one per line, dropping names and nesting.
        /// </summary>
        private void RenderTextDataItems(StringBuilder sb, CardData dataItems)
        {
            if (dataItems != null)
            {
                foreach (CardDataItem item in dataItems)
                {
                    if (item.HasItems)
                    {
                        RenderTextDataItems(sb, item.Items);
                    }
                    else
                    {
                        sb.AppendLine(item.Value);
                    }
                }
            }
        }

		/// <summary>
		/// Streams the same content as RenderXML, with a different naming rule. The element name
		/// always comes from the first piece, the text before the first '[', and the value is all
		/// later pieces joined. Example: "Name:[P:N]|[P:S]" writes
		/// &lt;Name&gt;J|Smith&lt;/Name&gt;.
		/// </summary>
		public void WriteXML(XmlWriter xmlWriter)
		{
            if (data != null) // no data, probably a context error so don't process
            {
                if (isRepeat)
                {
                    RenderXMLDataItems(xmlWriter, GetItems(text));
                }
                else
                {
                    string[] tags = text.Split("[]".ToCharArray());
                    for (int n = 0; n < tags.Length; n++)
                    {
                        string atag = tags[n];
                        if (IsValidTag(atag))
                        {
                            CardDataItem dataItem = data.GetItem(atag);
                            if (dataItem != null)
                            {
                                tags[n] = dataItem.Value;
                            }
                        }
                    }
                    xmlWriter.WriteStartElement(CardSchema.ConvertToXmlName(tags[0]));
                    string value = string.Empty;
                    for (int n = 1; n < tags.Length; n++)
                    {
                        value += tags[n];
                    }

                    xmlWriter.WriteValue(value);
                    xmlWriter.WriteEndElement();
                }
            }
		}
    }
}
