/*
 * Holds one smart-card command and, once sent, its response. The block constructor reads a
 * nine-byte header (return start, return length, CLA, INS, P1, P2, Li, Le, Lr), then Lr bytes of
 * wanted status, then Li bytes of transmit data. AnalyseBlock walks the same layout only to
 * measure it. After the raw response is put in RawRXData, StatusBytes, RXData, BlockData and Okay
 * all derive their values from that one array.
 */
using System;

namespace OBMETRO.BRARIVEL.API.Readers
{
	internal class APDU
	{
		private byte _class;
		private byte _instruction;
		private byte _p1;
		private byte _p2;
		private byte _lengthIn;
		private byte _lengthExpected;
		private byte _numReturnBytes;
		private byte[] _txData;
		private byte[] _rxData;

		/// <summary>
		/// Set only by the block constructor; while it is false, Okay is false and BlockData is
		/// empty.
		/// </summary>
		private bool _isFromBlock = false;
		private byte _blockReturnStart = 0;
		private byte _blockReturnLength = 0;
		private byte[] _desiredStatus;

		/// <summary>
		/// Returns how many bytes one encoded command takes, so a caller can step to the next one
		/// in a block; with Lr 2 and Li 3 that is 9 + 2 + 3 = 14.
		/// </summary>
		public static int AnalyseBlock(byte[] block, int start)
		{
			int p = start;

			byte rStart = block[p++];
			byte rLength = block[p++];
			byte cla = block[p++];
			byte ins = block[p++];
			byte P1 = block[p++];
			byte P2 = block[p++];
			byte Li = block[p++];
			byte Le = block[p++];
			byte Lr = block[p++];

			Helpers.ByteSubArray(block, p, Lr);
			p += Lr;

			Helpers.ByteSubArray(block, p, Li);
			p += Li;

			return (p - start);
		}
		#region Decode From a Block

		public APDU(byte[] block, int start)
		{
			_isFromBlock = true;

			int p = start;
			_blockReturnStart = block[p++];
			_blockReturnLength = block[p++];
			_class = block[p++];
			_instruction = block[p++];
			_p1 = block[p++];
			_p2 = block[p++];
			_lengthIn = block[p++];
			_lengthExpected = block[p++];
			_numReturnBytes = block[p++];
			// ByteSubArray returns an empty array rather than throwing when the block is too short
			// for Lr bytes, and likewise for the Li transmit bytes below.
			_desiredStatus = Helpers.ByteSubArray(block, p, _numReturnBytes);
			p += _numReturnBytes;

			_txData = Helpers.ByteSubArray(block, p, _lengthIn);
			p += _lengthIn;
		}

		#endregion

		/// <summary>
		/// Leaves the block fields at zero and the wanted status unset, so HasBlockData is false
		/// for commands built this way.
		/// </summary>
		public APDU(byte Cla, byte Ins, byte P1, byte P2, byte Li, byte Lx, byte Lr, byte[] TX)
		{
			// Constructor used in legacy methods.
			_blockReturnStart = 0;
			_blockReturnLength = 0;

			_class = Cla;
			_instruction = Ins;
			_p1 = P1;
			_p2 = P2;
			_lengthIn = Li;
			_lengthExpected = Lx;
			_numReturnBytes = Lr;
			_txData = TX;
		}

		#region properties

		public byte Class
		{
			get
			{
				return _class;
			}
		}

		public byte Instruction
		{
			get
			{
				return _instruction;
			}
		}

		public byte P1
		{
			get
			{
				return _p1;
			}
		}

		public byte P2
		{
			get
			{
				return _p2;
			}
		}

		public byte LengthIn
		{
			get
			{
				return _lengthIn;
			}
		}

		public byte LengthExpected
		{
			get
			{
				return _lengthExpected;
			}
		}

		public byte NumReturnBytes
		{
			get
			{
				return _numReturnBytes;
			}
		}

		public byte[] TXData
		{
			get
			{
				return _txData;
			}
		}

		public byte[] RawRXData
		{
			get
			{
				return _rxData;
			}
			set
			{
				_rxData = value;
			}
		}

		/// <summary>
		/// The last two response bytes, or an empty array when fewer than two have arrived.
		/// </summary>
		public byte[] StatusBytes
		{
			get
			{
				if (_rxData != null && _rxData.Length >= 2)
				{
					byte[] thebytes = new byte[2];
					thebytes[0] = _rxData[_rxData.Length - 2];
					thebytes[1] = _rxData[_rxData.Length - 1];
					return thebytes;
				}
				else
				{
					return new byte[0];
				}
			}
		}

		public byte[] RXData
		{
			get
			{
				// Needs more than two bytes, so a response of only a status word gives an empty
				// array.
				if (_rxData != null && _rxData.Length > 2)
				{
					byte[] thebytes = new byte[_rxData.Length - 2];
					System.Array.Copy(_rxData, thebytes, _rxData.Length - 2);
					return thebytes;
				}
				else
				{
					return new byte[0];
				}
			}
		}

		public byte[] BlockData
		{
			get
			{
				// If the TX came back in a block AND there is 
				// enough data to get the block out, then 
				// return the block data - otherwise, return
				// nothing.
				if (_isFromBlock && (RXData.Length >= (_blockReturnStart + _blockReturnLength)))
				{
					return Helpers.ByteSubArray(RXData, _blockReturnStart, _blockReturnLength);
				}
				else
				{
					return new byte[0];
				}
			}
		}

		public bool Okay
		{
			get
			{
				// Compares the received status word with the first two wanted-status bytes.
				return _isFromBlock && ((StatusBytes != null && StatusBytes.Length >= 2) && (StatusBytes[0] == _desiredStatus[0] && StatusBytes[1] == _desiredStatus[1]));
			}
		}

		public bool HasBlockData
		{
			get
			{
				return (_blockReturnLength != 0);
			}
		}
		#endregion

		public override string ToString()
		{
			string template = "APDU CLA[{0:X2}] INS[{1:X2}] P1[{2:X2}] P2[{3:X2}] " +
				"Li[{4:X2}] Le[{5:X2}] Lr[{6:X2}] TX[{7}] RX[{8}]";
			string s = string.Format(template, this.Class, this.Instruction, this.P1, this.P2,
				this.LengthIn, this.LengthExpected, this.NumReturnBytes,
				(_txData == null || _txData.Length == 0) ? "" : Helpers.ByteArrayToHexString(_txData),
				(_rxData == null || _rxData.Length == 0) ? "" : Helpers.ByteArrayToHexString(_rxData));
			return s;
		}
	}
}
