/*
 * Prints one line per reader, plus each qualification on a good read. Main returns 0 after all
 * readers, 1 when no reader is found and 2 when the API throws UnauthorizedAccessException. Any
 * other exception is not caught.
 */
using System;
using BRARIVEL.API;

// Lists the PC/SC readers and reads the card in each through the smart card API, as its callers do.
static class Program
{
	static int Main()
	{
		BRARIVELSmartCardAPI api = new BRARIVELSmartCardAPI();
		try
		{
			string[] readers = api.GetReaderNames();
			if (readers == null || readers.Length == 0)
			{
				Console.WriteLine("No smart card readers found.");
				return 1;
			}
			foreach (string reader in readers)
			{
				BRARIVELOpenData card = api.ReadBRARIVELCard(reader);
				// The checks run from an absent card to a failed read, so LastError is shown only
				// once a present, known, unterminated card has failed to read.
				if (!card.CardPresent)
					Console.WriteLine("{0}: no card", reader);
				else if (card.CardUnknown)
					Console.WriteLine("{0}: unknown card", reader);
				else if (card.CardTerminated)
					Console.WriteLine("{0}: card terminated", reader);
				else if (!card.ReadSuccess)
					Console.WriteLine("{0}: the card could not be read {1}", reader, api.LastError);
				else
				{
					Console.WriteLine("{0}: {1} {2}, {3} {4} card, expires {5}{6}", reader, card.BRARIVELNumber, card.Name,
						card.CardColour, card.CardType, card.Expiry, card.IsExpired ? " (expired)" : "");
					foreach (string qualification in card.Qualifications)
						Console.WriteLine("    " + qualification);
				}
			}
			return 0;
		}
		catch (UnauthorizedAccessException e)
		{
			Console.WriteLine("The smart card API refused: " + e.Message);
			return 2;
		}
	}
}
