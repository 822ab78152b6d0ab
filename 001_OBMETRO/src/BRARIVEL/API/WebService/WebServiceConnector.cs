using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace OBMETRO.BRARIVEL.API.WebService
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void AbortTransactionCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void AuthUserPassCompletedEventHandler(object sender, AuthUserPassCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void CardInsertedCompletedEventHandler(object sender, CardInsertedCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void CheckComponentVersionsCompletedEventHandler(object sender, CheckComponentVersionsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void DoHeartbeatCompletedEventHandler(object sender, DoHeartbeatCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void EndCardPersonaliseCompletedEventHandler(object sender, EndCardPersonaliseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void EndInitialisationCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetCardATRDataCompletedEventHandler(object sender, GetCardATRDataCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetCardPrintDataCompletedEventHandler(object sender, GetCardPrintDataCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetNumJobsWaitingCompletedEventHandler(object sender, GetNumJobsWaitingCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetNumPrintJobsWaitingCompletedEventHandler(object sender, GetNumPrintJobsWaitingCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetPrintJobItemsCompletedEventHandler(object sender, GetPrintJobItemsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetServerTimeCompletedEventHandler(object sender, GetServerTimeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void GetSkinCompletedEventHandler(object sender, GetSkinCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void IsCardKnownCompletedEventHandler(object sender, IsCardKnownCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void ProcessCommandListResponseCompletedEventHandler(object sender, ProcessCommandListResponseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void ReportErrorCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void ResetStationCompletedEventHandler(object sender, ResetStationCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void SelectAppletsByManagementCardCompletedEventHandler(object sender, SelectAppletsByManagementCardCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void SetStationModeCompletedEventHandler(object sender, SetStationModeCompletedEventArgs e);

    [Serializable]
    [XmlType( Namespace = "http://data2.cardreader.example/" )]
    [GeneratedCode("System.Xml", "4.0.30319.233")]
    public enum SmardCardCommandType
    {
        Authentication,
        CardAccess,
        EndConversation,
        AbortProcessing,
        Return_To_GateKeeper,
        Get_Skin,
        Progress_New,
        Message_Info,
        Message_Error,
        Redirect,
        RedirectWithLock,
        Command_LaunchURL,
        Command_General,
        ProductionJobOK
    }

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void StartCardPersonaliseCompletedEventHandler(object sender, StartCardPersonaliseCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void StartInitialisationCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
}
