/*
 * Holds the state of one multi-stage smartcard exchange: stage counters, done and error flags,
 * card identity data, the command batch and the previous MAC. The constructor fills an 8-byte
 * random host challenge and creates a new transaction GUID, so each instance starts with its own
 * values. Every other member is a plain get/set property except StartedAt, which is stamped on
 * first read and shifted by TimeDifference.
 */
using System;
using System.Text;
namespace OBMETRO.BRARIVEL.API.Data
{
    internal class DataPayload
    {
        private int _stageAt = 0;
        private int _stageMax = 1;
        private bool _isT1;
        private bool _isDone;
        private bool _isError;
        /// <summary>
        /// The initializer only fixes the length at 8; the constructor overwrites every byte with
        /// random data.
        /// </summary>
        private byte[] _hostChallenge = new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 };
        private ulong _cardHandle = 0;
        private byte[] _previousMAC = new byte[0];
        private byte[] _cplc = new byte[0];
        private byte[] _serial = new byte[0];
        private WebService.SmartcardCommand[] _commands = new WebService.SmartcardCommand[0];
        private TimeSpan _timeDifference = new TimeSpan();
        private Guid _transactionID;
        private DateTime? _startedAt = null;

        public DataPayload() { GenerateHostChallenge(); _transactionID = Guid.NewGuid(); }
        private void GenerateHostChallenge()
        {
            using (System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                // GetBytes fills the existing array in place, so the challenge keeps the length
                // the field has when the constructor runs, which is 8.
                rng.GetBytes(_hostChallenge);
            }
        }//GenerateHostChallenge
        public ulong CardHandle { get { return (this._cardHandle); } set { this._cardHandle = value; } }
        public byte[] CardSerial { get { return (this._serial); } set { this._serial = value; } }
        public WebService.SmartcardCommand[] CommandList { get { return (this._commands); } set { this._commands = value; } }
        public byte[] HostChallenge { get { return (this._hostChallenge); } set { this._hostChallenge = value; } }
        public bool IsDone { get { return (this._isDone); } set { this._isDone = value; } }
        public bool IsError { get { return (this._isError); } set { this._isError = value; } }
        public bool IsT1 { get { return (this._isT1); } set { this._isT1 = value; } }
        public byte[] PreviousMAC { get { return (this._previousMAC); } set { this._previousMAC = value; } }
        public int StageAt { get { return (this._stageAt); } set { this._stageAt = value; } }
        public int StageMax { get { return (this._stageMax); } set { this._stageMax = value; } }
        public DateTime StartedAt
        {
            // The first read stamps DateTime.Now if nothing was set. The stored value stays
            // unshifted and TimeDifference is added on each read, so a start of 10:00 with a
            // difference of +5 minutes reads as 10:05, and a later change to the difference
            // changes what reads return.
            get { if (!_startedAt.HasValue) { _startedAt = DateTime.Now; } return (_startedAt.Value.Add(_timeDifference)); }
            set { this._startedAt = value; }
        }//StartedAt
        public virtual TimeSpan TimeDifference { get { return (this._timeDifference); } set { this._timeDifference = value; } }
        public Guid TransactionID { get { return (this._transactionID); } set { this._transactionID = value; } }
        public byte[] CPLC { get { return (this._cplc); } set { this._cplc = value; } }
        public void Dispose() { }
    }//DataPayload
}
