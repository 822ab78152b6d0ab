namespace OBMETRO.BRARIVEL.API.WebService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class SmartcardCommand {
        
        private System.Guid transactionIDField;
        
        private string messageField;
        
        private bool rewindPointField;
        
        private byte[] serialNumberField;
        
        private SmardCardCommandType commandTypeField;
        
        private bool haltOnErrorField;
        
        private bool leaveCardOpenField;
        
        private APDUCommand aPDUField;
        
        private bool doneField;
        
        private object jCopKeysField;
        
        public System.Guid TransactionID {
            get {
                return this.transactionIDField;
            }
            set {
                this.transactionIDField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        public bool RewindPoint {
            get {
                return this.rewindPointField;
            }
            set {
                this.rewindPointField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
        
        public SmardCardCommandType CommandType {
            get {
                return this.commandTypeField;
            }
            set {
                this.commandTypeField = value;
            }
        }
        
        public bool HaltOnError {
            get {
                return this.haltOnErrorField;
            }
            set {
                this.haltOnErrorField = value;
            }
        }
        
        public bool LeaveCardOpen {
            get {
                return this.leaveCardOpenField;
            }
            set {
                this.leaveCardOpenField = value;
            }
        }
        
        public APDUCommand APDU {
            get {
                return this.aPDUField;
            }
            set {
                this.aPDUField = value;
            }
        }
        
        public bool Done {
            get {
                return this.doneField;
            }
            set {
                this.doneField = value;
            }
        }
        
        public object JCopKeys {
            get {
                return this.jCopKeysField;
            }
            set {
                this.jCopKeysField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class APDUCommand {
        
        private byte classField;
        
        private byte instructionField;
        
        private byte parameter1Field;
        
        private byte parameter2Field;
        
        private byte lengthInField;
        
        private byte lengthExpectedField;
        
        private byte[] tXDataField;
        
        private byte[] rXDataField;
        
        private int numReturnBytesField;
        
        private byte[][] positiveReturnValuesField;
        
        public byte Class {
            get {
                return this.classField;
            }
            set {
                this.classField = value;
            }
        }
        
        public byte Instruction {
            get {
                return this.instructionField;
            }
            set {
                this.instructionField = value;
            }
        }
        
        public byte Parameter1 {
            get {
                return this.parameter1Field;
            }
            set {
                this.parameter1Field = value;
            }
        }
        
        public byte Parameter2 {
            get {
                return this.parameter2Field;
            }
            set {
                this.parameter2Field = value;
            }
        }
        
        public byte LengthIn {
            get {
                return this.lengthInField;
            }
            set {
                this.lengthInField = value;
            }
        }
        
        public byte LengthExpected {
            get {
                return this.lengthExpectedField;
            }
            set {
                this.lengthExpectedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] TXData {
            get {
                return this.tXDataField;
            }
            set {
                this.tXDataField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] RXData {
            get {
                return this.rXDataField;
            }
            set {
                this.rXDataField = value;
            }
        }
        
        public int NumReturnBytes {
            get {
                return this.numReturnBytesField;
            }
            set {
                this.numReturnBytesField = value;
            }
        }
        
        public byte[][] PositiveReturnValues {
            get {
                return this.positiveReturnValuesField;
            }
            set {
                this.positiveReturnValuesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class SkinImagePart {
        
        private string tagField;
        
        private byte[] imageDataField;
        
        public string Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ImageData {
            get {
                return this.imageDataField;
            }
            set {
                this.imageDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class SkinTextPart {
        
        private string tagField;
        
        private string textDataField;
        
        public string Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
        
        public string TextData {
            get {
                return this.textDataField;
            }
            set {
                this.textDataField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class Skin {
        
        private SkinTextPart[] textPartsField;
        
        private SkinImagePart[] imagePartsField;
        
        public SkinTextPart[] TextParts {
            get {
                return this.textPartsField;
            }
            set {
                this.textPartsField = value;
            }
        }
        
        public SkinImagePart[] ImageParts {
            get {
                return this.imagePartsField;
            }
            set {
                this.imagePartsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class HeartbeatInfo {
        
        private bool serviceIsUpField;
        
        private string[] nodeURLsField;
        
        public bool ServiceIsUp {
            get {
                return this.serviceIsUpField;
            }
            set {
                this.serviceIsUpField = value;
            }
        }
        
        public string[] NodeURLs {
            get {
                return this.nodeURLsField;
            }
            set {
                this.nodeURLsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class ComponentVersionInfo {
        
        private string dLLFilenameField;
        
        private int currentVersion_MajorField;
        
        private int currentVersion_MinorField;
        
        private System.Nullable<int> latestVersion_MajorField;
        
        private System.Nullable<int> latestVersion_MinorField;
        
        public string DLLFilename {
            get {
                return this.dLLFilenameField;
            }
            set {
                this.dLLFilenameField = value;
            }
        }
        
        public int CurrentVersion_Major {
            get {
                return this.currentVersion_MajorField;
            }
            set {
                this.currentVersion_MajorField = value;
            }
        }
        
        public int CurrentVersion_Minor {
            get {
                return this.currentVersion_MinorField;
            }
            set {
                this.currentVersion_MinorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> LatestVersion_Major {
            get {
                return this.latestVersion_MajorField;
            }
            set {
                this.latestVersion_MajorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<int> LatestVersion_Minor {
            get {
                return this.latestVersion_MinorField;
            }
            set {
                this.latestVersion_MinorField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class LayoutDrawItem {
        
        private int startXField;
        
        private int startYField;
        
        private int widthField;
        
        private int heightField;
        
        private string dataField;
        
        private int colourRField;
        
        private int colourGField;
        
        private int colourBField;
        
        public int StartX {
            get {
                return this.startXField;
            }
            set {
                this.startXField = value;
            }
        }
        
        public int StartY {
            get {
                return this.startYField;
            }
            set {
                this.startYField = value;
            }
        }
        
        public int Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        public int Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public int ColourR {
            get {
                return this.colourRField;
            }
            set {
                this.colourRField = value;
            }
        }
        
        public int ColourG {
            get {
                return this.colourGField;
            }
            set {
                this.colourGField = value;
            }
        }
        
        public int ColourB {
            get {
                return this.colourBField;
            }
            set {
                this.colourBField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class LayoutItemRect {
        
        private int renderToXField;
        
        private int renderToYField;
        
        private int widthField;
        
        private int heightField;
        
        private int colourRField;
        
        private int colourGField;
        
        private int colourBField;
        
        private float thicknessField;
        
        private int fillRField;
        
        private int fillGField;
        
        private int fillBField;
        
        public int RenderToX {
            get {
                return this.renderToXField;
            }
            set {
                this.renderToXField = value;
            }
        }
        
        public int RenderToY {
            get {
                return this.renderToYField;
            }
            set {
                this.renderToYField = value;
            }
        }
        
        public int Width {
            get {
                return this.widthField;
            }
            set {
                this.widthField = value;
            }
        }
        
        public int Height {
            get {
                return this.heightField;
            }
            set {
                this.heightField = value;
            }
        }
        
        public int ColourR {
            get {
                return this.colourRField;
            }
            set {
                this.colourRField = value;
            }
        }
        
        public int ColourG {
            get {
                return this.colourGField;
            }
            set {
                this.colourGField = value;
            }
        }
        
        public int ColourB {
            get {
                return this.colourBField;
            }
            set {
                this.colourBField = value;
            }
        }
        
        public float Thickness {
            get {
                return this.thicknessField;
            }
            set {
                this.thicknessField = value;
            }
        }
        
        public int FillR {
            get {
                return this.fillRField;
            }
            set {
                this.fillRField = value;
            }
        }
        
        public int FillG {
            get {
                return this.fillGField;
            }
            set {
                this.fillGField = value;
            }
        }
        
        public int FillB {
            get {
                return this.fillBField;
            }
            set {
                this.fillBField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class LayoutDrawLineItem {
        
        private int startXField;
        
        private int startYField;
        
        private int endXField;
        
        private int endYField;
        
        private int colourRField;
        
        private int colourGField;
        
        private int colourBField;
        
        private float thicknessField;
        
        public int StartX {
            get {
                return this.startXField;
            }
            set {
                this.startXField = value;
            }
        }
        
        public int StartY {
            get {
                return this.startYField;
            }
            set {
                this.startYField = value;
            }
        }
        
        public int EndX {
            get {
                return this.endXField;
            }
            set {
                this.endXField = value;
            }
        }
        
        public int EndY {
            get {
                return this.endYField;
            }
            set {
                this.endYField = value;
            }
        }
        
        public int ColourR {
            get {
                return this.colourRField;
            }
            set {
                this.colourRField = value;
            }
        }
        
        public int ColourG {
            get {
                return this.colourGField;
            }
            set {
                this.colourGField = value;
            }
        }
        
        public int ColourB {
            get {
                return this.colourBField;
            }
            set {
                this.colourBField = value;
            }
        }
        
        public float Thickness {
            get {
                return this.thicknessField;
            }
            set {
                this.thicknessField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class LayoutItemText {
        
        private string tagField;
        
        private string textField;
        
        private int fontSizeField;
        
        private string fontNameField;
        
        private int colourRField;
        
        private int colourGField;
        
        private int colourBField;
        
        private int renderToXField;
        
        private int renderToYField;
        
        private string hAlignField;
        
        private string vAlignField;
        
        private int maxWidthField;
        
        private int maxHeightField;
        
        private int rotationField;
        
        public string Tag {
            get {
                return this.tagField;
            }
            set {
                this.tagField = value;
            }
        }
        
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        public int FontSize {
            get {
                return this.fontSizeField;
            }
            set {
                this.fontSizeField = value;
            }
        }
        
        public string FontName {
            get {
                return this.fontNameField;
            }
            set {
                this.fontNameField = value;
            }
        }
        
        public int ColourR {
            get {
                return this.colourRField;
            }
            set {
                this.colourRField = value;
            }
        }
        
        public int ColourG {
            get {
                return this.colourGField;
            }
            set {
                this.colourGField = value;
            }
        }
        
        public int ColourB {
            get {
                return this.colourBField;
            }
            set {
                this.colourBField = value;
            }
        }
        
        public int RenderToX {
            get {
                return this.renderToXField;
            }
            set {
                this.renderToXField = value;
            }
        }
        
        public int RenderToY {
            get {
                return this.renderToYField;
            }
            set {
                this.renderToYField = value;
            }
        }
        
        public string HAlign {
            get {
                return this.hAlignField;
            }
            set {
                this.hAlignField = value;
            }
        }
        
        public string VAlign {
            get {
                return this.vAlignField;
            }
            set {
                this.vAlignField = value;
            }
        }
        
        public int MaxWidth {
            get {
                return this.maxWidthField;
            }
            set {
                this.maxWidthField = value;
            }
        }
        
        public int MaxHeight {
            get {
                return this.maxHeightField;
            }
            set {
                this.maxHeightField = value;
            }
        }
        
        public int Rotation {
            get {
                return this.rotationField;
            }
            set {
                this.rotationField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class LayoutItemImage {
        
        private string imageFilenameField;
        
        private byte[] imageDataField;
        
        private int renderToXField;
        
        private int renderToYField;
        
        private int renderWidthField;
        
        private int renderHeightField;
        
        private bool maintainAspectRatioField;
        
        public string ImageFilename {
            get {
                return this.imageFilenameField;
            }
            set {
                this.imageFilenameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] ImageData {
            get {
                return this.imageDataField;
            }
            set {
                this.imageDataField = value;
            }
        }
        
        public int RenderToX {
            get {
                return this.renderToXField;
            }
            set {
                this.renderToXField = value;
            }
        }
        
        public int RenderToY {
            get {
                return this.renderToYField;
            }
            set {
                this.renderToYField = value;
            }
        }
        
        public int RenderWidth {
            get {
                return this.renderWidthField;
            }
            set {
                this.renderWidthField = value;
            }
        }
        
        public int RenderHeight {
            get {
                return this.renderHeightField;
            }
            set {
                this.renderHeightField = value;
            }
        }
        
        public bool MaintainAspectRatio {
            get {
                return this.maintainAspectRatioField;
            }
            set {
                this.maintainAspectRatioField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class CardPrintData {
        
        private LayoutItemImage[] imagePartsField;
        
        private LayoutItemText[] textPartsField;
        
        private LayoutDrawLineItem[] linePartsField;
        
        private LayoutItemRect[] rectanglePartsField;
        
        private LayoutDrawItem[] drawingPartsField;
        
        private bool applyTopCoatField;
        
        private bool rotate180Field;
        
        public LayoutItemImage[] ImageParts {
            get {
                return this.imagePartsField;
            }
            set {
                this.imagePartsField = value;
            }
        }
        
        public LayoutItemText[] TextParts {
            get {
                return this.textPartsField;
            }
            set {
                this.textPartsField = value;
            }
        }
        
        public LayoutDrawLineItem[] LineParts {
            get {
                return this.linePartsField;
            }
            set {
                this.linePartsField = value;
            }
        }
        
        public LayoutItemRect[] RectangleParts {
            get {
                return this.rectanglePartsField;
            }
            set {
                this.rectanglePartsField = value;
            }
        }
        
        public LayoutDrawItem[] DrawingParts {
            get {
                return this.drawingPartsField;
            }
            set {
                this.drawingPartsField = value;
            }
        }
        
        public bool ApplyTopCoat {
            get {
                return this.applyTopCoatField;
            }
            set {
                this.applyTopCoatField = value;
            }
        }
        
        public bool Rotate180 {
            get {
                return this.rotate180Field;
            }
            set {
                this.rotate180Field = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://data2.cardreader.example/")]
    public class PrintJobItem {
        
        private string cardKeyField;
        
        private string cardStockField;
        
        public string CardKey {
            get {
                return this.cardKeyField;
            }
            set {
                this.cardKeyField = value;
            }
        }
        
        public string CardStock {
            get {
                return this.cardStockField;
            }
            set {
                this.cardStockField = value;
            }
        }
    }
}
