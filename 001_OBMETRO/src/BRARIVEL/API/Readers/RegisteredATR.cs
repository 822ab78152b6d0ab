using System.Collections.Generic;

namespace OBMETRO.BRARIVEL.API.Readers
{
    /// <summary>
    /// Contains a registered ATR signature and the APDUs that follow it
    /// </summary>
    public class RegisteredATR
    {
        byte[] _data;
        byte[] _atr;
        
	/// <summary>
	/// Break down an ATR structure into its constituent parts.
	/// </summary>
        private void BreakOutData()
        {
            // Layout is two leading bytes, a length byte at index 2, then the signature of that
            // length.
            _atr = Helpers.ByteSubArray(_data, 3, _data[2]); // length is indicate by the 3rd byte of the structure

            int TDINDEX = _data[2] + 3;
            // The byte straight after the signature is skipped; APDU blocks start one byte later.
            byte td = _data[TDINDEX];
            int i = _data[2] + 4;

	    //
	    // starting at the end of the signature, create APDU structures for each 
	    // APDU that follows it. these are contained in an internal list which
	    // can be accessed via an internal property
	    //

            while (i < _data.Length)
            {
                int l = APDU.AnalyseBlock(_data, i);
                _apdus.Add(new APDU(_data, i));
                // Each block's own analysed length advances the cursor, so blocks are parsed back
                // to back until the data ends.
                i += l;
            }
        }

        List<APDU> _apdus = new List<APDU>();

	/// <summary>
	/// Creates a registered ATR from its raw data
	/// </summary>
	/// <param name="data">the raw data</param>
        public RegisteredATR(byte[] data)
        {
            _data = data;
            // Null or empty data leaves ATR null and the APDU list empty.
            if ((_data != null) && (data.Length > 0))
                BreakOutData();
        }

	/// <summary>
	/// This function takes an ATR and will determine if the ATR
        /// matches what this object holds
	/// </summary>
	/// <param name="atr">the ATR to check</param>
	/// <param name="protocol">the protocol in use</param>
	/// <returns>true if the ATR matches</returns>
        public bool Matches(byte[] atr, uint protocol)
        {
            byte PROT = 0;
            // Protocol 1 maps to marker 0x80 and protocol 2 to 0x81; any other value leaves 0,
            // which then only matches a signature whose first byte is 0.
            if (protocol == PCSCImports.T0)
            {
                PROT = 0x80;
            }
            if (protocol == PCSCImports.T1)
            {
                PROT = 0x81;
            }

            // The stored signature's first byte is a protocol marker compared against PROT, so
            // only the bytes after it are searched for within the reported ATR.
            byte[] ss = Helpers.ByteSubArray(this.ATR, 1);
            int idx = atr.Length - ss.Length;
            bool f = false;
            // Slides from the rightmost position down to zero, so the stored bytes may appear
            // anywhere in the reported ATR; a reported ATR shorter than the signature starts idx
            // negative and never matches.
            while (idx >= 0)
            {
                byte[] os = Helpers.ByteSubArray(atr, idx, ss.Length);
                if (Helpers.ByteArrayCompare(os, ss) && (this.ATR[0] == PROT))
                {
                    f = true;
                    break;
                }
                idx--;
            }

            return f;
        }

	/// <summary>
	/// Gets the ATR signature bytes
	/// </summary>
        public byte[] ATR
        {
            get { return _atr; }
        }

	/// <summary>
	/// get a list of the APDUs that follow the ATR signature
	/// </summary>
        internal APDU[] APDUs
        {
            get { return _apdus.ToArray(); }
        }

	/// <summary>
	/// Gets the raw data
	/// </summary>
        public byte[] RawData
        {
            get { return _data; }
        }
    }
}
