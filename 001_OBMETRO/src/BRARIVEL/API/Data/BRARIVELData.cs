/*
 * Exposes a card's parsed data tree as named card fields, each read through CardData.GetItem with
 * a colon path under Card. A tag missing from the data reads as an empty string rather than null,
 * because GetItem then returns an empty placeholder item. ExpiryDate turns the expiry text into a
 * date, and BackItems collects every back line in order.
 */
using System;
using OBMETRO.BRARIVEL.API.Data;

namespace OBMETRO.BRARIVEL.API.Data
{
	class BRARIVELData : CardData
	{
		public BRARIVELData(string initialData) :
			base(initialData)
		{ }

		#region Assorted Data items

		public string ID
		{
			get { return GetItem("Card:ID").Value; }
		}

		public string RegNo
		{
			get { return GetItem("Card:RegNo").Value; }
		}

		public string Title
		{
			get { return GetItem("Card:Title").Value; }
		}

		public string Initial
		{
			get { return GetItem("Card:Initial").Value; }
		}

		public string Surname
		{
			get { return GetItem("Card:Surname").Value; }
		}

		public string NameOnCard
		{
			// Missing parts stay empty but the spaces remain, so a surname alone comes out with
			// two leading spaces.
			get { return string.Format("{0} {1} {2}", Title, Initial, Surname); }
		}

		public string PrintDate
		{
			get { return GetItem("Card:PrintDate").Value; }
		}

		public string Expiry
		{
			get { return GetItem("Card:ExpiryDate").Value; }
		}

		public DateTime ExpiryDate
		{
			get
			{
				// MinValue survives when both the split parse and the TryParse fallback fail, as
				// for an empty expiry.
				DateTime dt_ExpiryDate = DateTime.MinValue;
				try
				{
					// For text like MMM-25 the split on space and hyphen gives MMM for
					// Helpers.GetMonthNumber and 25, which becomes 2025. The date returned is the
					// first day of the month after that month.
					string[] words = Expiry.Split(" -".ToCharArray());
					int day = 1;
					int month = Helpers.GetMonthNumber(words[0]);
					int year = int.Parse(words[1]);
					if (year < 2000) year += 2000;
					DateTime nextMonth = new DateTime(year, month, day);
					dt_ExpiryDate = nextMonth.AddMonths(1);
				}
				catch (Exception)
				{
					//use any fallback option.
					DateTime.TryParse(Expiry, out dt_ExpiryDate);
				}
				return dt_ExpiryDate;
			}
		}

		public string Colour
		{
			get { return GetItem("Card:Colour").Value; }
		}

		public string Type
		{
			get { return GetItem("Card:Type").Value; }
		}

		public string Scheme
		{
			get { return GetItem("Card:Scheme").Value; }
		}

		public string BottomText
		{
			get { return GetItem("Card:Bottom").Value; }
		}

		public string[] BackItems
		{
			get
			{
				CardDataItem[] lines = this.GetItems("Card:Back:Line");
				string[] lst_backItems = new string[lines.Length];

				for (int x = 0; x < lines.Length; x++)
				{
					lst_backItems[x] = lines[x].Value;
				}
				return lst_backItems;
			}
		}

		public string TopText
		{
			get { return GetItem("Card:Top").Value; }
		}

		public bool IsHSTested
		{
			get
			{
				string hstest = GetItem("Card:HSTest").Value;
				// Only the exact text 1 counts as tested; a missing tag reads as empty and gives
				// false.
				return hstest.Equals("1", StringComparison.InvariantCultureIgnoreCase);
			}
		}

		public string Foil
		{
			get { return GetItem("Card:Foil").Value; }
		}

		public string BackLogoID
		{
			get { return GetItem("Card:LogoID").Value; }
		}
		#endregion
	}
}
