using System;

namespace OBMETRO.BRARIVEL.API.Data
{
    /// <summary>
    /// One schema line: the display column, the retain byte used as the row, the group, and the raw
    /// tag text.
    /// </summary>
    class CardSchemaItem
    {
        private byte column=0;
        private byte retain=0;
        private byte group=0;
        private string tags=string.Empty;

        public CardSchemaItem(byte column, byte retain, byte group, string tags)
        {
            this.Column = column;
            this.Retain = retain;
            this.Group = group;
            this.Tags = tags;
        }

        public byte Group
        {
            set
            {
                group = value;
            }
            get
            {
                return group;
            }
        }

        public bool IsMultipleData
        {
            get;
            set;
        }

        /// <summary>
        /// Counts bracket-split pieces longer than one character, so literal text between tags
        /// counts as a tag too. The setter does nothing.
        /// </summary>
        public bool HasMultpleTags
        {
            get
            {
                int count = 0;
                string[] tags = SplitTags();
                foreach (string tag in tags)
                {
                    if (tag.Length > 1)
                    {
                        ++count;
                    }
                }
                return count > 1;
            }
            set { }
        }

        public byte Column
        {
            set
            {
                column = value;
            }
            get
            {
                return column;
            }
        }

        public byte Retain
        {
            set
            {
                retain = value;
            }
            get
            {
                return retain;
            }
        }

        public string Tags
        {
            set
            {
                tags = value;
            }
            get
            {
                return tags;
            }
        }

        /// <summary>
        /// Row is simply Retain; items on the same row render on one line.
        /// </summary>
        public int Row
        {
            get
            {
                return Retain;
            }
        }

        public string[] SplitTags()
        {
            return tags.Split("[]".ToCharArray());
        }
    }
}
