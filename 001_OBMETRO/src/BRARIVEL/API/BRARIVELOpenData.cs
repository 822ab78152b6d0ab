using System;

namespace BRARIVEL.API
{
    /// <summary>
    /// Returns card data, and success/error conditions from the card reading operationns to a Windows BRARIVEL Go Client.
    /// </summary>
    [System.Reflection.Obfuscation( Feature="rename", Exclude=true )]
    public struct BRARIVELOpenData
    {
        /// <summary>
        /// Set to true/false by the card reading methods to tell the Gatekeeper whether a card is present or not
        /// </summary>
        public bool CardPresent;
        /// <summary>
        /// Set to true/false by the card reading methods to tell the Gatekeeper whether a card was a valid BRARIVEL card
        /// or not.
        /// </summary>
        public bool CardUnknown;
        /// <summary>
        /// Set to true/false after a card has been read and the Gatekeeper has ended the dialogue with the card
        /// </summary>
        public bool CardTerminated;
        /// <summary>
        /// True when data has been read from a card and synchronised with the data server
        /// </summary>
        public bool SynchronisationSuccess;
        /// <summary>
        /// True when data has been read from the card. If card sync is not required this flag indicates success
        /// </summary>
        public bool ReadSuccess;
        public string ReaderName;
        /// <summary>
        /// True or false depending on whether the card in use is currently valid
        /// </summary>
        public bool IsExpired;
        public string BRARIVELNumber;
        public string Name;
        public string Expiry;
        public byte[] Image;
        public string[] Qualifications;
        public string CardType;
        public string CardColour;
        public bool HasFoil;
        public string SchemeName;
        public string LogoName;
        public byte[] LogoImage;
        /// <summary>
        /// Returns any private 3rd Party data to the Gatekeeper code for validation by business logic
        /// </summary>
        public ThirdParty[] ThirdPartyData;
        public uint MiFareUID;
        public string Foil;
        /// <summary>
		/// Unique BRARIVEL ID data as embedded in the smart card as a 24 bit integer.
        /// </summary>
        public uint UniqueCSCSID24;
		/// <summary>
		/// Unique BRARIVEL ID data as embedded in the smart card as a 32 bit integer.
		/// </summary>
		public uint UniqueCSCSID32;        
		/// <summary>
        /// Returns the title from the card if any is available.
        /// </summary>
        public string Title;
        public string Initial;
        public string Surname;
        /// <summary>
        /// Card front for use with a Printer Service
        /// </summary>
        public byte[] Front;
        /// <summary>
        /// Card back for use with a Printer Service
        /// </summary>
        public byte[] Back;
    }

    /// <summary>
    /// Public names are kept out of renaming, so callers bound by name keep working.
    /// </summary>
    [System.Reflection.Obfuscation( Feature="rename", Exclude=true ) ]
    public interface ICSCSSmartCardAPI
    {        
        string[] GetReaderNames();
        string RemoteUrl { get; set; }
        /// <summary>
        /// The remote server should allow a specified applet to be installed or removed based on the management
        /// user's credentials. If a user is not authorised to access the management applet then nothing will be returned
        /// </summary>
        bool ReadManagementCard();
        /// <summary>
        /// The Sync variants also set SynchronisationSuccess, while the plain Read variants only
        /// report ReadSuccess.
        /// </summary>
        BRARIVELOpenData ReadAndSyncBRARIVELCard(string readerName);
        BRARIVELOpenData[] ReadAndSyncBRARIVELCards();
        BRARIVELOpenData ReadBRARIVELCard(string readerName);
        BRARIVELOpenData[] ReadBRARIVELCards();
        bool DeployApplet(string appletName);
        bool UnDeployApplet(string appletName);
        string [] GetAvailableApplets(string userName, string password);
        string LastError { get; }
        string Version { get; }
    }

    /// <summary>
    /// Provides a structure to pass to the Gatekeeper embedded controller from 3rd party service using the BRARIVEL API
    /// </summary>
    [System.Reflection.Obfuscation( Feature="rename", Exclude=true ) ]
    public struct ThirdParty
    {
        /// <summary>
        /// Name of third party service. Gatekeeper compares this to your personal component identifier on local machine.
        /// </summary>
        public string Name;
        /// <summary>
        /// OBMETRO XML for specific 3rd party component
        /// </summary>
        public string XML;
    }
}
