/*
 * Declares what a card data provider offers: its registered ATRs, a check for whether it handles a
 * card, station and reader registration, and DataPayload results for card insertion and command
 * lists.
 */
using System;

namespace OBMETRO.BRARIVEL.API.Data
{
    interface IDataProvider
    {
        byte[][] RegisteredATRs { get; }
        bool CanProcess(byte[] cardSerial, byte[] cardATR);
        void RegisterStationAndReaders(Guid stationID, string[] readerNames, Guid[] readerIDs, string userData);
        DataPayload CardInserted(byte[] cardSerial, byte[] cardATR, Guid readerID);
        DataPayload ProcessCommandList( DataPayload incomingPayload, Guid readerID );
    }

		enum ProxyType
		{
			Failed,
			None,
			NoAuthentication,
			WindowsAuthentication,
			IntegratedAuthentication
		}
}
