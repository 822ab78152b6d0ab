/*
 * Defines four change-tracked entity classes for the Entity Framework conceptual model
 * "SoldarixModel": locations, PCs attached to a location and a device, link rows pairing a
 * location with a PPE record, and occupations. Each scalar setter wraps its assignment between
 * ReportPropertyChanging and ReportPropertyChanged, so an ObjectContext tracking the object can
 * record the original value and then mark the property modified. Navigation properties hold no
 * state of their own. They ask the entity's RelationshipManager for the related end named by an
 * association string and a role string, so both classes on an association share one relationship.
 * Each static Create method fills in only the non-nullable scalars of a new, detached instance.
 */
namespace TelviVia
{
    using System;
    using System.ComponentModel;
    using System.Data.EntityClient;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    #region Entities
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblLocation")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class tblLocation : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblLocation object.
        /// </summary>
        /// <param name="location_id">Initial value of the location_id property.</param>
        /// <param name="location_guid">Initial value of the location_guid property.</param>
        /// <param name="location_name">Initial value of the location_name property.</param>
        /// <param name="gps_latitude">Initial value of the gps_latitude property.</param>
        /// <param name="gps_longitude">Initial value of the gps_longitude property.</param>
        /// <param name="gps_perimeter">Initial value of the gps_perimeter property.</param>
        /// <param name="use_BREEAM">Initial value of the use_BREEAM property.</param>
        public static tblLocation CreatetblLocation(global::System.Int32 location_id, global::System.Guid location_guid, global::System.String location_name, global::System.Decimal gps_latitude, global::System.Decimal gps_longitude, global::System.Int32 gps_perimeter, global::System.Boolean use_BREEAM)
        {
            // Builds a detached location with every non-nullable scalar set, while client_id,
            // hs_text and use_signature stay null. Values go through the property setters rather
            // than the backing fields, so they pass the same SetValidValue checks as later
            // assignments. No context tracks the new object yet, so the notifications raised here
            // record nothing. It becomes an insert only after it is added to a context.
            tblLocation tblLocation = new tblLocation();
            tblLocation.location_id = location_id;
            tblLocation.location_guid = location_guid;
            // location_name is declared non-nullable, so its setter throws a ConstraintException
            // when this argument is null, and the factory fails before returning an object. An
            // empty string is accepted.
            tblLocation.location_name = location_name;
            tblLocation.gps_latitude = gps_latitude;
            tblLocation.gps_longitude = gps_longitude;
            tblLocation.gps_perimeter = gps_perimeter;
            tblLocation.use_BREEAM = use_BREEAM;
            // No navigation collection is touched, so tblUserPPEs, tblPCs, tblLocationPPEs and
            // tblBREEAMTemplates start empty and are created lazily on first read.
            return tblLocation;
        }

        #endregion
        #region Primitive Properties
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 location_id
        {
            get
            {
                return _location_id;
            }
            set
            {
                // Only the key setter skips equal values. Reassigning the current key therefore
                // raises no notifications, and the tracker's refusal of key edits on an entity it
                // already tracks as unchanged or modified is not triggered. A different value on
                // such an entity makes the changing report throw, and the field keeps its old
                // value.
                if (_location_id != value)
                {
                    // The changing report comes before the field write so that a tracking context
                    // can capture the original value. The changed report follows the write so the
                    // new value is what gets marked as modified. Swapping or dropping either call
                    // breaks that pairing.
                    ReportPropertyChanging("location_id");
                    // For an Int32, SetValidValue hands back the value unchanged, so zero and
                    // negative keys pass through without any check.
                    _location_id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("location_id");
                }
            }
        }
        /// <summary>
        /// Defaults to 0, so a location built with new instead of the factory has key 0 until it is
        /// assigned.
        /// </summary>
        private global::System.Int32 _location_id;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid location_guid
        {
            get
            {
                return _location_guid;
            }
            set
            {
                // This setter has no equality guard. Each assignment, even of the value already
                // held, raises both notifications, and a tracking context treats it as a
                // modification of location_guid.
                ReportPropertyChanging("location_guid");
                _location_guid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("location_guid");
            }
        }
        private global::System.Guid _location_guid;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> client_id
        {
            get
            {
                return _client_id;
            }
            set
            {
                // For Nullable<Int32>, SetValidValue passes null through, and null here means the
                // location has no client_id value. The factory never sets it.
                ReportPropertyChanging("client_id");
                _client_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("client_id");
            }
        }
        private Nullable<global::System.Int32> _client_id;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String location_name
        {
            get
            {
                return _location_name;
            }
            set
            {
                ReportPropertyChanging("location_name");
                // The second argument false declares the column non-nullable, so a null assignment
                // throws a ConstraintException before the field changes. Because the changing
                // report has already been raised, a listener can see a changing event with no
                // matching changed event.
                _location_name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("location_name");
            }
        }
        private global::System.String _location_name;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Decimal gps_latitude
        {
            get
            {
                return _gps_latitude;
            }
            set
            {
                ReportPropertyChanging("gps_latitude");
                // Any decimal is accepted. The setter does no range check on the coordinate.
                _gps_latitude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("gps_latitude");
            }
        }
        private global::System.Decimal _gps_latitude;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Decimal gps_longitude
        {
            get
            {
                return _gps_longitude;
            }
            set
            {
                ReportPropertyChanging("gps_longitude");
                // Same pass-through as gps_latitude. The two coordinates are set independently,
                // and nothing here checks them as a pair.
                _gps_longitude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("gps_longitude");
            }
        }
        private global::System.Decimal _gps_longitude;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 gps_perimeter
        {
            get
            {
                return _gps_perimeter;
            }
            set
            {
                ReportPropertyChanging("gps_perimeter");
                // Stored as a plain Int32 with no range check, so zero or negative values are kept
                // as given.
                _gps_perimeter = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("gps_perimeter");
            }
        }
        private global::System.Int32 _gps_perimeter;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String hs_text
        {
            get
            {
                return _hs_text;
            }
            set
            {
                ReportPropertyChanging("hs_text");
                // The second argument true allows null, so hs_text can be cleared by assigning
                // null, unlike location_name.
                _hs_text = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("hs_text");
            }
        }
        private global::System.String _hs_text;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean use_BREEAM
        {
            get
            {
                return _use_BREEAM;
            }
            set
            {
                ReportPropertyChanging("use_BREEAM");
                // A non-nullable Boolean, so each location holds true or false. The factory
                // requires a value for it.
                _use_BREEAM = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("use_BREEAM");
            }
        }
        private global::System.Boolean _use_BREEAM;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Boolean> use_signature
        {
            get
            {
                return _use_signature;
            }
            set
            {
                ReportPropertyChanging("use_signature");
                // Nullable<Boolean>, so this flag has three states: null, true and false. It
                // starts as null when the factory creates a location.
                _use_signature = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("use_signature");
            }
        }
        private Nullable<global::System.Boolean> _use_signature;

        #endregion

    
        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblLocationtblUserPPE", "tblUserPPE")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<tblUserPPE> tblUserPPEs
        {
            get
            {
                // GetRelatedCollection returns the EntityCollection the RelationshipManager keeps
                // for this association and role, creating an empty one on first access. It holds
                // only tblUserPPE objects already loaded or attached, and reading it does not
                // query the store unless the collection is loaded (Load, Include, or lazy loading
                // where enabled). The association and role strings must match the model exactly,
                // or the call throws at run time.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblUserPPE>("SoldarixModel.tblLocationtblUserPPE", "tblUserPPE");
            }
            set
            {
                // Null is ignored, so assigning null neither clears nor detaches the current
                // collection; use Clear or Remove on the collection for that. A non-null value is
                // handed to InitializeRelatedCollection to become this end of the relationship,
                // which serializers use when they rebuild an object graph.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblUserPPE>("SoldarixModel.tblLocationtblUserPPE", "tblUserPPE", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblLocationtblPC", "tblPC")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<tblPC> tblPCs
        {
            get
            {
                // Shares the association name "SoldarixModel.tblLocationtblPC" with
                // tblPC.tblLocation, so they are two ends of one relationship. Adding a PC here
                // sets that PC's tblLocation to this location, and setting a PC's tblLocation adds
                // it to this collection.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblPC>("SoldarixModel.tblLocationtblPC", "tblPC");
            }
            set
            {
                // Null is ignored here as in tblUserPPEs. Only a non-null collection replaces the
                // related end.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblPC>("SoldarixModel.tblLocationtblPC", "tblPC", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblLocationtblLocationPPE", "tblLocationPPE")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<tblLocationPPE> tblLocationPPEs
        {
            get
            {
                // The other end of tblLocationPPE.tblLocation through
                // "SoldarixModel.tblLocationtblLocationPPE". A link row assigned to this location
                // through its reference property appears in this collection, and the reverse holds
                // too.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblLocationPPE>("SoldarixModel.tblLocationtblLocationPPE", "tblLocationPPE");
            }
            set
            {
                // Null assignments are dropped, matching the other collection setters in this
                // class.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblLocationPPE>("SoldarixModel.tblLocationtblLocationPPE", "tblLocationPPE", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "FK_tblBREEAMTemplate_tblLocations", "tblBREEAMTemplate")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<tblBREEAMTemplate> tblBREEAMTemplates
        {
            get
            {
                // Uses the association "SoldarixModel.FK_tblBREEAMTemplate_tblLocations" with role
                // "tblBREEAMTemplate". Any code reaching the same relationship from the template
                // side must use the same association name.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblBREEAMTemplate>("SoldarixModel.FK_tblBREEAMTemplate_tblLocations", "tblBREEAMTemplate");
            }
            set
            {
                // Null is ignored, so the relationship is changed through the returned collection
                // rather than by replacing it.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblBREEAMTemplate>("SoldarixModel.FK_tblBREEAMTemplate_tblLocations", "tblBREEAMTemplate", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblLocationPPE")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class tblLocationPPE : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblLocationPPE object.
        /// </summary>
        /// <param name="location_ppe_id">Initial value of the location_ppe_id property.</param>
        /// <param name="location_id">Initial value of the location_id property.</param>
        /// <param name="location_guid">Initial value of the location_guid property.</param>
        /// <param name="ppe_id">Initial value of the ppe_id property.</param>
        public static tblLocationPPE CreatetblLocationPPE(global::System.Int32 location_ppe_id, global::System.Int32 location_id, global::System.Guid location_guid, global::System.Int32 ppe_id)
        {
            // Sets only the four non-nullable scalars. The tblLocation and tblPPE references stay
            // unset until they are assigned, loaded or attached, so reading them on the new object
            // gives null.
            tblLocationPPE tblLocationPPE = new tblLocationPPE();
            tblLocationPPE.location_ppe_id = location_ppe_id;
            tblLocationPPE.location_id = location_id;
            tblLocationPPE.location_guid = location_guid;
            tblLocationPPE.ppe_id = ppe_id;
            return tblLocationPPE;
        }

        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 location_ppe_id
        {
            get
            {
                return _location_ppe_id;
            }
            set
            {
                // Same guard as tblLocation.location_id. An equal value raises nothing, and a
                // changed key on an entity tracked as unchanged or modified is refused by the
                // tracker.
                if (_location_ppe_id != value)
                {
                    ReportPropertyChanging("location_ppe_id");
                    _location_ppe_id = StructuralObject.SetValidValue(value);
                    // Reported only when the key actually changed, because of the guard above.
                    ReportPropertyChanged("location_ppe_id");
                }
            }
        }
        private global::System.Int32 _location_ppe_id;
        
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
                // This scalar and the tblLocation navigation property are written by separate
                // setters, and neither setter in this class updates the other.
                ReportPropertyChanging("location_id");
                _location_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("location_id");
            }
        }
        private global::System.Int32 _location_id;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid location_guid
        {
            get
            {
                return _location_guid;
            }
            set
            {
                ReportPropertyChanging("location_guid");
                // The link row stores a location Guid of its own beside location_id. This setter
                // does not compare it with the related location's location_guid.
                _location_guid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("location_guid");
            }
        }
        private global::System.Guid _location_guid;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ppe_id
        {
            get
            {
                return _ppe_id;
            }
            set
            {
                ReportPropertyChanging("ppe_id");
                // ppe_id sits beside the tblPPE reference in the same way that location_id sits
                // beside tblLocation. Its setter changes only this field.
                _ppe_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ppe_id");
            }
        }
        private global::System.Int32 _ppe_id;

        #endregion

    
        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblLocationtblLocationPPE", "tblLocation")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public tblLocation tblLocation
        {
            get
            {
                // Returns the entity held by the EntityReference, which is null when no related
                // location is loaded or attached. It also returns null for a new object built by
                // the factory.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblLocationPPE", "tblLocation").Value;
            }
            // Writing through the EntityReference lets Entity Framework update both ends. This row
            // is removed from the previous location's tblLocationPPEs and added to the new one's,
            // and assigning null removes the relationship.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblLocationPPE", "tblLocation").Value = value;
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
                // Exposes the EntityReference itself rather than the related entity, so callers
                // can call Load, check IsLoaded, or set EntityKey to relate the row to a location
                // by key without fetching that location.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblLocationPPE", "tblLocation");
            }
            set
            {
                // Null is ignored, so this setter cannot detach the reference. It only installs a
                // non-null EntityReference, for example one supplied during deserialization.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblLocation>("SoldarixModel.tblLocationtblLocationPPE", "tblLocation", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblPPEtblLocationPPE", "tblPPE")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public tblPPE tblPPE
        {
            get
            {
                // Reads through the association "SoldarixModel.tblPPEtblLocationPPE" with role
                // "tblPPE". Like tblLocation above, it gives null until the PPE is loaded or
                // attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblPPE>("SoldarixModel.tblPPEtblLocationPPE", "tblPPE").Value;
            }
            // Assigning here updates the relationship on both ends through the EntityReference.
            // Null clears it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblPPE>("SoldarixModel.tblPPEtblLocationPPE", "tblPPE").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<tblPPE> tblPPEReference
        {
            get
            {
                // Returns the EntityReference for the PPE end, which is used to load the PPE
                // explicitly or to relate it by EntityKey.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblPPE>("SoldarixModel.tblPPEtblLocationPPE", "tblPPE");
            }
            set
            {
                // Null assignments are ignored, matching tblLocationReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblPPE>("SoldarixModel.tblPPEtblLocationPPE", "tblPPE", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblOccupation")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class tblOccupation : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblOccupation object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        /// <param name="name">Initial value of the name property.</param>
        public static tblOccupation CreatetblOccupation(global::System.Int32 id, global::System.String name)
        {
            // Only id and name are required. cardtype_id stays null, and the tblBRARIVEL
            // collection starts empty.
            tblOccupation tblOccupation = new tblOccupation();
            tblOccupation.id = id;
            tblOccupation.name = name;
            return tblOccupation;
        }

        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Equality guard for the key, as in the other entities: reassigning the same id
                // raises no change notifications.
                if (_id != value)
                {
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
        private global::System.Int32 _id;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String name
        {
            get
            {
                return _name;
            }
            set
            {
                ReportPropertyChanging("name");
                // Non-nullable string, so null throws a ConstraintException and the field keeps
                // its previous value.
                _name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("name");
            }
        }
        private global::System.String _name;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> cardtype_id
        {
            get
            {
                return _cardtype_id;
            }
            set
            {
                ReportPropertyChanging("cardtype_id");
                // Nullable<Int32> that passes through SetValidValue unchanged, so null is a valid
                // stored state.
                _cardtype_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("cardtype_id");
            }
        }
        private Nullable<global::System.Int32> _cardtype_id;

        #endregion

    
        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblOccupationtblBRARIVEL", "tblBRARIVEL")]
        [SoapIgnoreAttribute()]
        [XmlIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<tblBRARIVEL> tblBRARIVEL
        {
            get
            {
                // Returns the cached EntityCollection for the association
                // "SoldarixModel.tblOccupationtblBRARIVEL", role "tblBRARIVEL". It holds only
                // related objects already loaded or attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblBRARIVEL>("SoldarixModel.tblOccupationtblBRARIVEL", "tblBRARIVEL");
            }
            set
            {
                // A null value is ignored rather than clearing the collection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblBRARIVEL>("SoldarixModel.tblOccupationtblBRARIVEL", "tblBRARIVEL", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblPC")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class tblPC : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblPC object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        /// <param name="device_id">Initial value of the device_id property.</param>
        /// <param name="location_id">Initial value of the location_id property.</param>
        /// <param name="door_timings">Initial value of the door_timings property.</param>
        /// <param name="automatic_sign_out">Initial value of the automatic_sign_out property.</param>
        /// <param name="mandatory_csc">Initial value of the mandatory_csc property.</param>
        /// <param name="enabled">Initial value of the enabled property.</param>
        /// <param name="last_net2_event_id">Initial value of the last_net2_event_id property.</param>
        public static tblPC CreatetblPC(global::System.Int32 id, global::System.Int32 device_id, global::System.Int32 location_id, global::System.Int32 door_timings, global::System.Boolean automatic_sign_out, global::System.Boolean mandatory_csc, global::System.Boolean enabled, global::System.Int32 last_net2_event_id)
        {
            // Sets the eight non-nullable scalars. sign_out_time, net2_password, net2_host,
            // net2_port, net2_user, video_device and audio_device are left null, and the tblDevice
            // and tblLocation references are left unset.
            tblPC tblPC = new tblPC();
            tblPC.id = id;
            tblPC.device_id = device_id;
            tblPC.location_id = location_id;
            tblPC.door_timings = door_timings;
            tblPC.automatic_sign_out = automatic_sign_out;
            tblPC.mandatory_csc = mandatory_csc;
            tblPC.enabled = enabled;
            tblPC.last_net2_event_id = last_net2_event_id;
            return tblPC;
        }

        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Equality guard for the key property: an unchanged id raises nothing, and a
                // changed one on an entity tracked as unchanged or modified is refused.
                if (_id != value)
                {
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
        private global::System.Int32 _id;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 device_id
        {
            get
            {
                return _device_id;
            }
            set
            {
                ReportPropertyChanging("device_id");
                // A scalar stored beside the tblDevice reference. This setter does not touch that
                // reference, and the reference setter does not touch this field.
                _device_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("device_id");
            }
        }
        private global::System.Int32 _device_id;
        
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
                ReportPropertyChanging("location_id");
                // A scalar stored beside the tblLocation reference and changed independently of it
                // by the setters shown here.
                _location_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("location_id");
            }
        }
        private global::System.Int32 _location_id;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 door_timings
        {
            get
            {
                return _door_timings;
            }
            set
            {
                ReportPropertyChanging("door_timings");
                // Stored as a plain Int32 with no range or unit check in the setter.
                _door_timings = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("door_timings");
            }
        }
        private global::System.Int32 _door_timings;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean automatic_sign_out
        {
            get
            {
                return _automatic_sign_out;
            }
            set
            {
                ReportPropertyChanging("automatic_sign_out");
                // A non-nullable flag set apart from sign_out_time. The setter does not require
                // sign_out_time to have a value when this is true.
                _automatic_sign_out = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("automatic_sign_out");
            }
        }
        private global::System.Boolean _automatic_sign_out;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.TimeSpan> sign_out_time
        {
            get
            {
                return _sign_out_time;
            }
            set
            {
                ReportPropertyChanging("sign_out_time");
                // Nullable<TimeSpan> passes through SetValidValue unchanged, so null, negative
                // spans and spans longer than a day are all accepted here.
                _sign_out_time = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("sign_out_time");
            }
        }
        private Nullable<global::System.TimeSpan> _sign_out_time;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean mandatory_csc
        {
            get
            {
                return _mandatory_csc;
            }
            set
            {
                ReportPropertyChanging("mandatory_csc");
                // A non-nullable Boolean that the factory requires. It has no equality guard, so
                // each assignment raises notifications.
                _mandatory_csc = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("mandatory_csc");
            }
        }
        private global::System.Boolean _mandatory_csc;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                ReportPropertyChanging("enabled");
                // A required flag set through the same changing, write, changed sequence as every
                // non-key scalar.
                _enabled = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("enabled");
            }
        }
        private global::System.Boolean _enabled;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 last_net2_event_id
        {
            get
            {
                return _last_net2_event_id;
            }
            set
            {
                ReportPropertyChanging("last_net2_event_id");
                // A non-nullable Int32 with no ordering check, so assigning a smaller value than
                // the current one is accepted.
                _last_net2_event_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("last_net2_event_id");
            }
        }
        private global::System.Int32 _last_net2_event_id;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String net2_password
        {
            get
            {
                return _net2_password;
            }
            set
            {
                ReportPropertyChanging("net2_password");
                // The second argument true makes this string nullable, so null clears it without
                // error. The value is stored as given.
                _net2_password = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("net2_password");
            }
        }
        private global::System.String _net2_password;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String net2_host
        {
            get
            {
                return _net2_host;
            }
            set
            {
                ReportPropertyChanging("net2_host");
                // Nullable string. Null and empty strings are both accepted unchanged.
                _net2_host = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("net2_host");
            }
        }
        private global::System.String _net2_host;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Int32> net2_port
        {
            get
            {
                return _net2_port;
            }
            set
            {
                ReportPropertyChanging("net2_port");
                // Nullable<Int32> with no range check, so a value such as 70000 or -1 is stored as
                // given.
                _net2_port = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("net2_port");
            }
        }
        private Nullable<global::System.Int32> _net2_port;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String net2_user
        {
            get
            {
                return _net2_user;
            }
            set
            {
                ReportPropertyChanging("net2_user");
                // Nullable string, left null by the factory and accepted as null here.
                _net2_user = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("net2_user");
            }
        }
        private global::System.String _net2_user;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String video_device
        {
            get
            {
                return _video_device;
            }
            set
            {
                ReportPropertyChanging("video_device");
                // Nullable string, stored as given with no format check.
                _video_device = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("video_device");
            }
        }
        private global::System.String _video_device;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String audio_device
        {
            get
            {
                return _audio_device;
            }
            set
            {
                ReportPropertyChanging("audio_device");
                // Nullable string, like video_device, that the factory leaves null.
                _audio_device = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("audio_device");
            }
        }
        private global::System.String _audio_device;

        #endregion

    
        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblDevicetblPC", "tblDevice")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public tblDevice tblDevice
        {
            get
            {
                // Reads the tblDevice end of "SoldarixModel.tblDevicetblPC". It gives null until
                // that device is loaded or attached, even when device_id holds a value.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblDevice>("SoldarixModel.tblDevicetblPC", "tblDevice").Value;
            }
            // Assigning Value through the EntityReference updates the relationship on both ends,
            // and null removes it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblDevice>("SoldarixModel.tblDevicetblPC", "tblDevice").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<tblDevice> tblDeviceReference
        {
            get
            {
                // Exposes the EntityReference for explicit Load calls or for relating the PC to a
                // device by EntityKey without fetching it.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblDevice>("SoldarixModel.tblDevicetblPC", "tblDevice");
            }
            set
            {
                // Null is ignored, so only a non-null EntityReference is installed.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblDevice>("SoldarixModel.tblDevicetblPC", "tblDevice", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblLocationtblPC", "tblLocation")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public tblLocation tblLocation
        {
            get
            {
                // The other end of tblLocation.tblPCs through the same association. A location
                // read here lists this PC in its tblPCs once both are attached or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblPC", "tblLocation").Value;
            }
            // Writing here moves this PC out of the previous location's tblPCs and into the new
            // one's. Null unlinks it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblPC", "tblLocation").Value = value;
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
                // Returns the EntityReference for the location end, used for Load, IsLoaded or
                // setting EntityKey.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblPC", "tblLocation");
            }
            set
            {
                // Null is ignored, the same as for every reference setter in these classes.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblLocation>("SoldarixModel.tblLocationtblPC", "tblLocation", value);
                }
            }
        }

        #endregion
    }

    #endregion
}
