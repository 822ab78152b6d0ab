using System;
using System.ComponentModel;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#pragma warning disable 1591

[assembly: EdmSchemaAttribute()]
#region EDM Relationship Metadata

[assembly: EdmRelationshipAttribute("SoldarixModel", "FK_tblBREEAMTemplate_tblLocations", "tblLocation", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblLocation), "tblBREEAMTemplate", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblBREEAMTemplate), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "FK_tblBREEAMTemplate_tblUsers", "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(TelviVia.tblUser), "tblBREEAMTemplate", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblBREEAMTemplate), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblCSCStblVisitType", "tblVisitType", System.Data.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(TelviVia.tblVisitType), "tblBRARIVEL", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblBRARIVEL), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblDevicetblPC", "tblDevice", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblDevice), "tblPC", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblPC), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblLocationtblLocationPPE", "tblLocation", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblLocation), "tblLocationPPE", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblLocationPPE), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblLocationtblPC", "tblLocation", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblLocation), "tblPC", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblPC), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblLocationtblUserPPE", "tblLocation", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblLocation), "tblUserPPE", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblUserPPE), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblOccupationtblBRARIVEL", "tblOccupation", System.Data.Metadata.Edm.RelationshipMultiplicity.ZeroOrOne, typeof(TelviVia.tblOccupation), "tblBRARIVEL", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblBRARIVEL), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblPPEtblLocationPPE", "tblPPE", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblPPE), "tblLocationPPE", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblLocationPPE), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblPPEtblUserPPE", "tblPPE", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblPPE), "tblUserPPE", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblUserPPE), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblQualificationtblQualificationType", "tblQualificationType", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblQualificationType), "tblQualification", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblQualification), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblSuppliertblSupplierTrade", "tblSupplier", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblSupplier), "tblSupplierTrade", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblSupplierTrade), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblSuppliertblUser", "tblSupplier", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblSupplier), "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblUser), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblTradetblSupplierTrade", "tblTrade", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblTrade), "tblSupplierTrade", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblSupplierTrade), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblUserTypetblUser", "tblUserType", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblUserType), "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblUser), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblUsertblBRARIVEL", "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblUser), "tblBRARIVEL", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblBRARIVEL), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblUsertblFingerPrint", "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblUser), "tblFingerPrint", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblFingerPrint), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblUsertblQualification", "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblUser), "tblQualification", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblQualification), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblUsertblTime", "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblUser), "tblTime", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblTime), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblUsertblUserLocation", "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblUser), "tblUserLocation", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblUserLocation), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblUsertblUserPPE", "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblUser), "tblUserPPE", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblUserPPE), true)]
[assembly: EdmRelationshipAttribute("SoldarixModel", "tblUsertblUserToken", "tblUser", System.Data.Metadata.Edm.RelationshipMultiplicity.One, typeof(TelviVia.tblUser), "tblUserToken", System.Data.Metadata.Edm.RelationshipMultiplicity.Many, typeof(TelviVia.tblUserToken), true)]

#endregion

namespace TelviVia
{
    #region Contexts
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class SoldarixEntities : ObjectContext
    {
        #region Constructors
    
        /// <summary>
        /// Initializes a new SoldarixEntities object using the connection string found in the 'SoldarixEntities' section of the application configuration file.
        /// </summary>
        public SoldarixEntities()
            : base("name=SoldarixEntities", "SoldarixEntities")
        {
            // The connection string comes from the SoldarixEntities entry in the application
            // configuration. "SoldarixEntities" is the default container, which lets the entity set
            // names used below resolve without a container prefix. With lazy loading on, an
            // unloaded navigation property such as tblUser queries the database on first read, so
            // it has to be read while the context is still open.
            this.ContextOptions.LazyLoadingEnabled = true;
            // OnContextCreated runs last, after the options are set, so an implementation in
            // another part of this partial class sees them and may change them.
            OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new SoldarixEntities object.
        /// </summary>
        public SoldarixEntities(string connectionString)
            : base(connectionString, "SoldarixEntities")
        {
            // The string may be a full entity connection string or a "name=" reference into the
            // configuration. The container name and lazy loading are the same as in the
            // parameterless constructor.
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
    
        /// <summary>
        /// Initialize a new SoldarixEntities object.
        /// </summary>
        public SoldarixEntities(EntityConnection connection)
            : base(connection, "SoldarixEntities")
        {
            // The context does not dispose a connection passed in here; the caller keeps ownership
            // and closes it once the context is done.
            this.ContextOptions.LazyLoadingEnabled = true;
            OnContextCreated();
        }
        #endregion
    
        #region Partial Methods
    
        /// <summary>
        /// Optional hook. When no other part of the partial class gives it a body, calls to it do
        /// nothing.
        /// </summary>
        partial void OnContextCreated();

        #endregion
    
        #region ObjectSet Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblDeviceError> tblDeviceErrors
        {
            get
            {
                // Each set is created on first read and then cached for the life of this context,
                // so later reads return the same ObjectSet. The check is unsynchronized; like the
                // context itself, it is for use from one thread at a time.
                if ((_tblDeviceErrors == null))
                {
                    // The name must match an entity set in the SoldarixModel container. A mismatch
                    // surfaces only at run time, the first time this getter runs.
                    _tblDeviceErrors = base.CreateObjectSet<tblDeviceError>("tblDeviceErrors");
                }
                return _tblDeviceErrors;
            }
        }
        private ObjectSet<tblDeviceError> _tblDeviceErrors;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblDevice> tblDevices
        {
            get
            {
                if ((_tblDevices == null))
                {
                    _tblDevices = base.CreateObjectSet<tblDevice>("tblDevices");
                }
                return _tblDevices;
            }
        }
        private ObjectSet<tblDevice> _tblDevices;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblEvacuation> tblEvacuations
        {
            get
            {
                if ((_tblEvacuations == null))
                {
                    _tblEvacuations = base.CreateObjectSet<tblEvacuation>("tblEvacuations");
                }
                return _tblEvacuations;
            }
        }
        private ObjectSet<tblEvacuation> _tblEvacuations;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblEvacuationType> tblEvacuationTypes
        {
            get
            {
                if ((_tblEvacuationTypes == null))
                {
                    _tblEvacuationTypes = base.CreateObjectSet<tblEvacuationType>("tblEvacuationTypes");
                }
                return _tblEvacuationTypes;
            }
        }
        private ObjectSet<tblEvacuationType> _tblEvacuationTypes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblEvacuationUser> tblEvacuationUsers
        {
            get
            {
                if ((_tblEvacuationUsers == null))
                {
                    _tblEvacuationUsers = base.CreateObjectSet<tblEvacuationUser>("tblEvacuationUsers");
                }
                return _tblEvacuationUsers;
            }
        }
        private ObjectSet<tblEvacuationUser> _tblEvacuationUsers;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblFingerPrint> tblFingerPrints
        {
            get
            {
                if ((_tblFingerPrints == null))
                {
                    _tblFingerPrints = base.CreateObjectSet<tblFingerPrint>("tblFingerPrints");
                }
                return _tblFingerPrints;
            }
        }
        private ObjectSet<tblFingerPrint> _tblFingerPrints;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblFuelType> tblFuelTypes
        {
            get
            {
                if ((_tblFuelTypes == null))
                {
                    _tblFuelTypes = base.CreateObjectSet<tblFuelType>("tblFuelTypes");
                }
                return _tblFuelTypes;
            }
        }
        private ObjectSet<tblFuelType> _tblFuelTypes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblJourneyType> tblJourneyTypes
        {
            get
            {
                if ((_tblJourneyTypes == null))
                {
                    _tblJourneyTypes = base.CreateObjectSet<tblJourneyType>("tblJourneyTypes");
                }
                return _tblJourneyTypes;
            }
        }
        private ObjectSet<tblJourneyType> _tblJourneyTypes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblLocationPPE> tblLocationPPEs
        {
            get
            {
                if ((_tblLocationPPEs == null))
                {
                    _tblLocationPPEs = base.CreateObjectSet<tblLocationPPE>("tblLocationPPEs");
                }
                return _tblLocationPPEs;
            }
        }
        private ObjectSet<tblLocationPPE> _tblLocationPPEs;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblLocation> tblLocations
        {
            get
            {
                if ((_tblLocations == null))
                {
                    _tblLocations = base.CreateObjectSet<tblLocation>("tblLocations");
                }
                return _tblLocations;
            }
        }
        private ObjectSet<tblLocation> _tblLocations;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblPPE> tblPPEs
        {
            get
            {
                if ((_tblPPEs == null))
                {
                    _tblPPEs = base.CreateObjectSet<tblPPE>("tblPPEs");
                }
                return _tblPPEs;
            }
        }
        private ObjectSet<tblPPE> _tblPPEs;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblSupplier> tblSuppliers
        {
            get
            {
                if ((_tblSuppliers == null))
                {
                    _tblSuppliers = base.CreateObjectSet<tblSupplier>("tblSuppliers");
                }
                return _tblSuppliers;
            }
        }
        private ObjectSet<tblSupplier> _tblSuppliers;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblTime> tblTimes
        {
            get
            {
                if ((_tblTimes == null))
                {
                    _tblTimes = base.CreateObjectSet<tblTime>("tblTimes");
                }
                return _tblTimes;
            }
        }
        private ObjectSet<tblTime> _tblTimes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblUserLocation> tblUserLocations
        {
            get
            {
                if ((_tblUserLocations == null))
                {
                    _tblUserLocations = base.CreateObjectSet<tblUserLocation>("tblUserLocations");
                }
                return _tblUserLocations;
            }
        }
        private ObjectSet<tblUserLocation> _tblUserLocations;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblUserPPE> tblUserPPEs
        {
            get
            {
                if ((_tblUserPPEs == null))
                {
                    _tblUserPPEs = base.CreateObjectSet<tblUserPPE>("tblUserPPEs");
                }
                return _tblUserPPEs;
            }
        }
        private ObjectSet<tblUserPPE> _tblUserPPEs;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblUser> tblUsers
        {
            get
            {
                if ((_tblUsers == null))
                {
                    _tblUsers = base.CreateObjectSet<tblUser>("tblUsers");
                }
                return _tblUsers;
            }
        }
        private ObjectSet<tblUser> _tblUsers;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblUserType> tblUserTypes
        {
            get
            {
                if ((_tblUserTypes == null))
                {
                    _tblUserTypes = base.CreateObjectSet<tblUserType>("tblUserTypes");
                }
                return _tblUserTypes;
            }
        }
        private ObjectSet<tblUserType> _tblUserTypes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblVersion> tblVersions
        {
            get
            {
                if ((_tblVersions == null))
                {
                    _tblVersions = base.CreateObjectSet<tblVersion>("tblVersions");
                }
                return _tblVersions;
            }
        }
        private ObjectSet<tblVersion> _tblVersions;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblVisitType> tblVisitTypes
        {
            get
            {
                if ((_tblVisitTypes == null))
                {
                    _tblVisitTypes = base.CreateObjectSet<tblVisitType>("tblVisitTypes");
                }
                return _tblVisitTypes;
            }
        }
        private ObjectSet<tblVisitType> _tblVisitTypes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblTrade> tblTrades
        {
            get
            {
                if ((_tblTrades == null))
                {
                    _tblTrades = base.CreateObjectSet<tblTrade>("tblTrades");
                }
                return _tblTrades;
            }
        }
        private ObjectSet<tblTrade> _tblTrades;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblPC> tblPCs
        {
            get
            {
                if ((_tblPCs == null))
                {
                    _tblPCs = base.CreateObjectSet<tblPC>("tblPCs");
                }
                return _tblPCs;
            }
        }
        private ObjectSet<tblPC> _tblPCs;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblBRARIVEL> tblBRARIVEL
        {
            get
            {
                if ((_tblBRARIVEL == null))
                {
                    // Here the set name equals the type name instead of a plural, so "tblBRARIVEL" is
                    // correct for both.
                    _tblBRARIVEL = base.CreateObjectSet<tblBRARIVEL>("tblBRARIVEL");
                }
                return _tblBRARIVEL;
            }
        }
        private ObjectSet<tblBRARIVEL> _tblBRARIVEL;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblSupplierTrade> tblSupplierTrades
        {
            get
            {
                if ((_tblSupplierTrades == null))
                {
                    _tblSupplierTrades = base.CreateObjectSet<tblSupplierTrade>("tblSupplierTrades");
                }
                return _tblSupplierTrades;
            }
        }
        private ObjectSet<tblSupplierTrade> _tblSupplierTrades;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblBREEAMTemplate> tblBREEAMTemplates
        {
            get
            {
                if ((_tblBREEAMTemplates == null))
                {
                    _tblBREEAMTemplates = base.CreateObjectSet<tblBREEAMTemplate>("tblBREEAMTemplates");
                }
                return _tblBREEAMTemplates;
            }
        }
        private ObjectSet<tblBREEAMTemplate> _tblBREEAMTemplates;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblReader> tblReaders
        {
            get
            {
                if ((_tblReaders == null))
                {
                    _tblReaders = base.CreateObjectSet<tblReader>("tblReaders");
                }
                return _tblReaders;
            }
        }
        private ObjectSet<tblReader> _tblReaders;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblBRARIVELCardType> tblBRARIVELCardTypes
        {
            get
            {
                if ((_tblBRARIVELCardTypes == null))
                {
                    _tblBRARIVELCardTypes = base.CreateObjectSet<tblBRARIVELCardType>("tblBRARIVELCardTypes");
                }
                return _tblBRARIVELCardTypes;
            }
        }
        private ObjectSet<tblBRARIVELCardType> _tblBRARIVELCardTypes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblOccupation> tblOccupations
        {
            get
            {
                if ((_tblOccupations == null))
                {
                    _tblOccupations = base.CreateObjectSet<tblOccupation>("tblOccupations");
                }
                return _tblOccupations;
            }
        }
        private ObjectSet<tblOccupation> _tblOccupations;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblQualification> tblQualifications
        {
            get
            {
                if ((_tblQualifications == null))
                {
                    _tblQualifications = base.CreateObjectSet<tblQualification>("tblQualifications");
                }
                return _tblQualifications;
            }
        }
        private ObjectSet<tblQualification> _tblQualifications;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblEventLog> tblEventLogs
        {
            get
            {
                if ((_tblEventLogs == null))
                {
                    _tblEventLogs = base.CreateObjectSet<tblEventLog>("tblEventLogs");
                }
                return _tblEventLogs;
            }
        }
        private ObjectSet<tblEventLog> _tblEventLogs;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblQualificationType> tblQualificationTypes
        {
            get
            {
                if ((_tblQualificationTypes == null))
                {
                    _tblQualificationTypes = base.CreateObjectSet<tblQualificationType>("tblQualificationTypes");
                }
                return _tblQualificationTypes;
            }
        }
        private ObjectSet<tblQualificationType> _tblQualificationTypes;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<tblUserToken> tblUserTokens
        {
            get
            {
                if ((_tblUserTokens == null))
                {
                    _tblUserTokens = base.CreateObjectSet<tblUserToken>("tblUserTokens");
                }
                return _tblUserTokens;
            }
        }
        private ObjectSet<tblUserToken> _tblUserTokens;

        #endregion
        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblDeviceErrors EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblDeviceErrors(tblDeviceError tblDeviceError)
        {
            // AddObject marks the entity as Added under the named set, together with any untracked
            // entities reachable through its navigation properties. Nothing is written until
            // SaveChanges. An entity already tracked by another context cannot be added.
            base.AddObject("tblDeviceErrors", tblDeviceError);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblDevices EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblDevices(tblDevice tblDevice)
        {
            base.AddObject("tblDevices", tblDevice);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblEvacuations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblEvacuations(tblEvacuation tblEvacuation)
        {
            base.AddObject("tblEvacuations", tblEvacuation);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblEvacuationTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblEvacuationTypes(tblEvacuationType tblEvacuationType)
        {
            base.AddObject("tblEvacuationTypes", tblEvacuationType);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblEvacuationUsers EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblEvacuationUsers(tblEvacuationUser tblEvacuationUser)
        {
            base.AddObject("tblEvacuationUsers", tblEvacuationUser);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblFingerPrints EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblFingerPrints(tblFingerPrint tblFingerPrint)
        {
            base.AddObject("tblFingerPrints", tblFingerPrint);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblFuelTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblFuelTypes(tblFuelType tblFuelType)
        {
            base.AddObject("tblFuelTypes", tblFuelType);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblJourneyTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblJourneyTypes(tblJourneyType tblJourneyType)
        {
            base.AddObject("tblJourneyTypes", tblJourneyType);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblLocationPPEs EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblLocationPPEs(tblLocationPPE tblLocationPPE)
        {
            base.AddObject("tblLocationPPEs", tblLocationPPE);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblLocations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblLocations(tblLocation tblLocation)
        {
            base.AddObject("tblLocations", tblLocation);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblPPEs EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblPPEs(tblPPE tblPPE)
        {
            base.AddObject("tblPPEs", tblPPE);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblSuppliers EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblSuppliers(tblSupplier tblSupplier)
        {
            base.AddObject("tblSuppliers", tblSupplier);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblTimes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblTimes(tblTime tblTime)
        {
            base.AddObject("tblTimes", tblTime);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblUserLocations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblUserLocations(tblUserLocation tblUserLocation)
        {
            base.AddObject("tblUserLocations", tblUserLocation);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblUserPPEs EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblUserPPEs(tblUserPPE tblUserPPE)
        {
            base.AddObject("tblUserPPEs", tblUserPPE);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblUsers EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblUsers(tblUser tblUser)
        {
            base.AddObject("tblUsers", tblUser);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblUserTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblUserTypes(tblUserType tblUserType)
        {
            base.AddObject("tblUserTypes", tblUserType);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblVersions EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblVersions(tblVersion tblVersion)
        {
            base.AddObject("tblVersions", tblVersion);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblVisitTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblVisitTypes(tblVisitType tblVisitType)
        {
            base.AddObject("tblVisitTypes", tblVisitType);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblTrades EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblTrades(tblTrade tblTrade)
        {
            base.AddObject("tblTrades", tblTrade);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblPCs EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblPCs(tblPC tblPC)
        {
            base.AddObject("tblPCs", tblPC);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblBRARIVEL EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblBRARIVEL(tblBRARIVEL tblBRARIVEL)
        {
            // The set name is singular here, matching the tblBRARIVEL property.
            base.AddObject("tblBRARIVEL", tblBRARIVEL);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblSupplierTrades EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblSupplierTrades(tblSupplierTrade tblSupplierTrade)
        {
            base.AddObject("tblSupplierTrades", tblSupplierTrade);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblBREEAMTemplates EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblBREEAMTemplates(tblBREEAMTemplate tblBREEAMTemplate)
        {
            base.AddObject("tblBREEAMTemplates", tblBREEAMTemplate);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblReaders EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblReaders(tblReader tblReader)
        {
            base.AddObject("tblReaders", tblReader);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblBRARIVELCardTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblBRARIVELCardTypes(tblBRARIVELCardType tblBRARIVELCardType)
        {
            base.AddObject("tblBRARIVELCardTypes", tblBRARIVELCardType);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblOccupations EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblOccupations(tblOccupation tblOccupation)
        {
            base.AddObject("tblOccupations", tblOccupation);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblQualifications EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblQualifications(tblQualification tblQualification)
        {
            base.AddObject("tblQualifications", tblQualification);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblEventLogs EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblEventLogs(tblEventLog tblEventLog)
        {
            base.AddObject("tblEventLogs", tblEventLog);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblQualificationTypes EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblQualificationTypes(tblQualificationType tblQualificationType)
        {
            base.AddObject("tblQualificationTypes", tblQualificationType);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the tblUserTokens EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTotblUserTokens(tblUserToken tblUserToken)
        {
            base.AddObject("tblUserTokens", tblUserToken);
        }

        #endregion

    }

    #endregion
    
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblBREEAMTemplate")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public partial class tblBREEAMTemplate : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new tblBREEAMTemplate object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        /// <param name="is_arrival">Initial value of the is_arrival property.</param>
        /// <param name="location_id">Initial value of the location_id property.</param>
        public static tblBREEAMTemplate CreatetblBREEAMTemplate(global::System.Guid id, global::System.Boolean is_arrival, global::System.Int32 location_id)
        {
            // Sets only the members the model declares non-nullable: the key id, is_arrival and
            // location_id. Every nullable column starts as null, and both references start
            // unloaded. The Guid key is not generated here, so each call needs a distinct id. The
            // class is an EntityObject marked for both binary and data contract serialization.
            // IsReference=true writes an object that is reached twice, as through a relationship
            // cycle, only once and refers back to it.
            tblBREEAMTemplate tblBREEAMTemplate = new tblBREEAMTemplate();
            tblBREEAMTemplate.id = id;
            tblBREEAMTemplate.is_arrival = is_arrival;
            tblBREEAMTemplate.location_id = location_id;
            return tblBREEAMTemplate;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid id
        {
            get
            {
                return _id;
            }
            set
            {
                // Only the key setter compares before reporting a change. Assigning the current
                // value is then a no-op. A real change to the key of an entity the context tracks
                // is rejected by the change tracker.
                if (_id != value)
                {
                    OnidChanging(value);
                    // ReportPropertyChanging must come before the field is written so the tracker
                    // can keep the original value. Each call needs its matching
                    // ReportPropertyChanged after the write, and the partial hooks wrap both.
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    OnidChanged();
                }
            }
        }
        private global::System.Guid _id;
        /// <summary>
        /// Partial hooks for checks or side effects in another part of this class; without a body
        /// the calls do nothing.
        /// </summary>
        partial void OnidChanging(global::System.Guid value);
        partial void OnidChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> user_guid
        {
            get
            {
                return _user_guid;
            }
            set
            {
                // No equality check here, unlike the key. Assigning the value a property already
                // has still raises both notifications and marks the column as modified for the
                // next SaveChanges.
                Onuser_guidChanging(value);
                ReportPropertyChanging("user_guid");
                _user_guid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("user_guid");
                Onuser_guidChanged();
            }
        }
        private Nullable<global::System.Guid> _user_guid;
        partial void Onuser_guidChanging(Nullable<global::System.Guid> value);
        partial void Onuser_guidChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> journey_type_id
        {
            get
            {
                return _journey_type_id;
            }
            set
            {
                Onjourney_type_idChanging(value);
                ReportPropertyChanging("journey_type_id");
                _journey_type_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("journey_type_id");
                Onjourney_type_idChanged();
            }
        }
        private Nullable<global::System.Int32> _journey_type_id;
        partial void Onjourney_type_idChanging(Nullable<global::System.Int32> value);
        partial void Onjourney_type_idChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> start_time
        {
            get
            {
                return _start_time;
            }
            set
            {
                Onstart_timeChanging(value);
                ReportPropertyChanging("start_time");
                _start_time = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("start_time");
                Onstart_timeChanged();
            }
        }
        private Nullable<global::System.DateTime> _start_time;
        partial void Onstart_timeChanging(Nullable<global::System.DateTime> value);
        partial void Onstart_timeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> end_time
        {
            get
            {
                return _end_time;
            }
            set
            {
                Onend_timeChanging(value);
                ReportPropertyChanging("end_time");
                _end_time = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("end_time");
                Onend_timeChanged();
            }
        }
        private Nullable<global::System.DateTime> _end_time;
        partial void Onend_timeChanging(Nullable<global::System.DateTime> value);
        partial void Onend_timeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> fuel_type_id
        {
            get
            {
                return _fuel_type_id;
            }
            set
            {
                Onfuel_type_idChanging(value);
                ReportPropertyChanging("fuel_type_id");
                _fuel_type_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("fuel_type_id");
                Onfuel_type_idChanged();
            }
        }
        private Nullable<global::System.Int32> _fuel_type_id;
        partial void Onfuel_type_idChanging(Nullable<global::System.Int32> value);
        partial void Onfuel_type_idChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> mileage
        {
            get
            {
                return _mileage;
            }
            set
            {
                OnmileageChanging(value);
                ReportPropertyChanging("mileage");
                _mileage = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("mileage");
                OnmileageChanged();
            }
        }
        private Nullable<global::System.Int32> _mileage;
        partial void OnmileageChanging(Nullable<global::System.Int32> value);
        partial void OnmileageChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean is_arrival
        {
            get
            {
                return _is_arrival;
            }
            set
            {
                // Non-nullable in the model, so it always holds a value. A new object starts with
                // false until the factory or a caller sets it.
                Onis_arrivalChanging(value);
                ReportPropertyChanging("is_arrival");
                _is_arrival = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("is_arrival");
                Onis_arrivalChanged();
            }
        }
        private global::System.Boolean _is_arrival;
        partial void Onis_arrivalChanging(global::System.Boolean value);
        partial void Onis_arrivalChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 location_id
        {
            get
            {
                return _location_id;
            }
            set
            {
                // Required by the model. The factory takes it as a parameter, so an object built
                // there always carries a location id.
                Onlocation_idChanging(value);
                ReportPropertyChanging("location_id");
                _location_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("location_id");
                Onlocation_idChanged();
            }
        }
        private global::System.Int32 _location_id;
        partial void Onlocation_idChanging(global::System.Int32 value);
        partial void Onlocation_idChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String postcode
        {
            get
            {
                return _postcode;
            }
            set
            {
                OnpostcodeChanging(value);
                ReportPropertyChanging("postcode");
                // The second argument declares the column nullable, so null is accepted. With
                // false, SetValidValue throws on null.
                _postcode = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("postcode");
                OnpostcodeChanged();
            }
        }
        private global::System.String _postcode;
        partial void OnpostcodeChanging(global::System.String value);
        partial void OnpostcodeChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "FK_tblBREEAMTemplate_tblUsers", "tblUser")]
        public tblUser tblUser
        {
            // Reading Value loads the related user on first access when this entity is attached
            // and lazy loading is on. A detached entity returns whatever was already loaded,
            // possibly null. XmlIgnore and SoapIgnore keep this navigation out of XML and SOAP
            // output, while DataMember keeps it in data contract serialization.
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.FK_tblBREEAMTemplate_tblUsers", "tblUser").Value;
            }
            // Assignment records the new relationship in the relationship manager; assigning null
            // removes the link.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.FK_tblBREEAMTemplate_tblUsers", "tblUser").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<tblUser> tblUserReference
        {
            get
            {
                // The relationship and role names must match the association in SoldarixModel
                // exactly, and a mismatch shows only at run time. Returning the EntityReference
                // exposes Load, IsLoaded and EntityKey without touching Value, so they can be read
                // without triggering a lazy load.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.FK_tblBREEAMTemplate_tblUsers", "tblUser");
            }
            set
            {
                // A null assignment is ignored and leaves the current reference in place. A
                // non-null one goes to InitializeRelatedReference, which is meant for a reference
                // created during deserialization, before the entity is attached to a context.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUser>("SoldarixModel.FK_tblBREEAMTemplate_tblUsers", "tblUser", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "FK_tblBREEAMTemplate_tblLocations", "tblLocation")]
        public tblLocation tblLocation
        {
            get
            {
                // Same pattern as tblUser, over the FK_tblBREEAMTemplate_tblLocations association;
                // the same lazy-loading and serialization rules apply.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.FK_tblBREEAMTemplate_tblLocations", "tblLocation").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.FK_tblBREEAMTemplate_tblLocations", "tblLocation").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<tblLocation> tblLocationReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.FK_tblBREEAMTemplate_tblLocations", "tblLocation");
            }
            set
            {
                // As with tblUserReference, null is ignored and a non-null reference is
                // initialized for this association only.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblLocation>("SoldarixModel.FK_tblBREEAMTemplate_tblLocations", "tblLocation", value);
                }
            }
        }

        #endregion

    }

    #endregion

    
}
#pragma warning restore 1591
