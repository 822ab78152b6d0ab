// Stand-in for the fingerprint enrolment SDK (Sagem.MorphoKit), a device library that can't be had
// here: only what TelviVia's Utils/MorphoEnroller_WPF.xaml.cs uses. No enrolment scanner is ever
// present: none is counted or listed, an acquisition reports the enroller as not connected and raises
// no events, and there is no template coder.
#pragma warning disable 0067 // the device events are never raised
using System;

namespace Sagem.MorphoKit
{
    public delegate void FingerEventHandler(int status);
    public delegate void EnrolmentEventHandler(int captureIndex);
    public delegate void QualityEventHandler(byte quality);
    public delegate void ImageEventHandler(byte[] buffer, int width, int height, int resolution);

    /// <summary>Status of an acquisition; RESULTOK is success.</summary>
    public enum AcquisitionError
    {
        RESULTOK = 0,
        UNKNOWNERROR = -1,
        ACCEPTED_QUALITY = -2,
        INSUFFICIENT_QUALITY = -3,
        ASSERTIONFAILED = -4,
        BADTEMPLATE = -5,
        COMMANDABORTED = -6,
        COMMUNICATIONCLOSE = -7,
        COMMUNICATIONFAILURE = -8,
        COMMUNICATIONPROTOCOL = -9,
        COMMUNICATION_CALLBACK_ERROR = -10,
        ENROLLER_TIMEOUT = -11,
        FINGERS_DONT_MATCH = -12,
        FINGER_FAKE = -13,
        HANDLALREADYDESTROYED = -14,
        INCOMPATIBLEFORMAT = -15,
        INVALIDCOMPRESSIONALGORITHM = -16,
        INVALIDFILEFORMAT = -17,
        INVALIDPARAMETER = -18,
        MSOSERVICEPROVIDERUSBSERVER_IS_NOT_RUNNING = -19,
        NOTENOUGHMEMORY = -20,
        NOTENOUGHMEMORYHOST = -21,
        NOT_IMPLEMENTED = -22,
        SERIALPORTNOTOPEN = -23,
        TOO_MOIST = -24,
        USBENROLLER_NOT_CONNECTED = -25,
        WINDOWSERROR = -26
    }

    /// <summary>What the scanner tells of the finger on it, passed to FingerEvent as an int.</summary>
    public enum FingerEventStatus
    {
        NoFingerDetected,
        MoveUp,
        MoveDown,
        MoveLeft,
        MoveRight,
        PressHarder,
        Latent,
        RemovalWaiting,
        FingerAccepted,
        FingerDetected,
        FingerMisplaced,
        RemovalWaitingWipe
    }

    public enum CoderAlgorithm
    {
        MorphoFastCoder
    }

    public enum TemplateFormat
    {
        MorphoMinex2
    }

    public interface IAcquisitionDeviceInfo
    {
        string Properties { get; }
        string SerialNumber { get; }
    }

    /// <summary>The three images of one finger, taken by AcquireConsolidated, and their status.</summary>
    public interface IConsolidatedAcquisitionResult
    {
        int Status { get; }
        int Width { get; }
        int Height { get; }
        byte[] ImageBuffer1 { get; }
        byte[] ImageBuffer2 { get; }
        byte[] ImageBuffer3 { get; }
    }

    /// <summary>The template coded from the three images.</summary>
    public interface IConsolidationResult
    {
        bool Success { get; }
        int Quality { get; }
        int Index { get; }
        byte[] Template { get; }
    }

    public class AcquisitionDevice
    {
        private sealed class AcquisitionResult : IConsolidatedAcquisitionResult
        {
            public int Status { get; set; }
            public int Width { get; set; }
            public int Height { get; set; }
            public byte[] ImageBuffer1 { get; set; }
            public byte[] ImageBuffer2 { get; set; }
            public byte[] ImageBuffer3 { get; set; }
        }

        public event FingerEventHandler FingerEvent;
        public event EnrolmentEventHandler EnrolmentEvent;
        public event QualityEventHandler QualityEvent;
        public event ImageEventHandler ImageEvent;

        public int LiveQualityThreshold { get; set; }
        /// <summary>Seconds to wait for a finger.</summary>
        public int TimeOut { get; set; }

        public int GetNumberOfDevices()
        {
            return EnumerateDevices().Length;
        }

        public IAcquisitionDeviceInfo[] EnumerateDevices()
        {
            return new IAcquisitionDeviceInfo[0];
        }

        public IConsolidatedAcquisitionResult AcquireConsolidated(string serialNumber)
        {
            return new AcquisitionResult { Status = (int)AcquisitionError.USBENROLLER_NOT_CONNECTED };
        }

        public void CancelAcquisition()
        {
        }
    }

    public class Coder
    {
        public CoderAlgorithm CoderAlgorithm { get; set; }
        public TemplateFormat TemplateFormat { get; set; }

        public IConsolidationResult EnrollConsolidated(byte[] image1, byte[] image2, byte[] image3, int width, int height, byte fingerIndex)
        {
            throw new NotSupportedException("No fingerprint template coder is available in this stand-in.");
        }
    }
}
