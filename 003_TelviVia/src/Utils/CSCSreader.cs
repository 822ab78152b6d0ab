using System;
using System.Windows;
using BRARIVEL.API;

namespace TelviVia.Utils
{
    class CSCSreader
    {
        BRARIVELSmartCardAPI api = new BRARIVELSmartCardAPI();

        public string[] GetReaderNames()
        {
            return api.GetReaderNames();
        }

        /// <summary>
        /// Read failures are shown to the operator in a message box and swallowed, so the caller
        /// gets default(BRARIVELOpenData) and has to check for it.
        /// </summary>
        public BRARIVELOpenData ReadBRARIVELCard(string readerName)
        {
            BRARIVELOpenData data = default(BRARIVELOpenData);
            try
            {
                data = api.ReadBRARIVELCard(readerName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("ReadBRARIVELCard Exception (reader - " + readerName + ") : " + ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Same handling as ReadBRARIVELCard: message box, then default(BRARIVELOpenData).
        /// </summary>
        public BRARIVELOpenData ReadAndSyncBRARIVELCard(string readerName)
        {
            BRARIVELOpenData data = default(BRARIVELOpenData);
            try
            {
                data = api.ReadAndSyncBRARIVELCard(readerName);
            }
            catch (Exception ex)
            {
                MessageBox.Show("ReadAndSyncBRARIVELCard Exception (reader - " + readerName + ") : " + ex.Message);
            }
            return data;
        }
    }
}
