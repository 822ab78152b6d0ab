/*
 * Entity Framework entity for one tblUserPPE row, recording a user GUID, a location id and a PPE
 * id under its own GUID key. Scalar setters follow a fixed order: partial Changing hook,
 * ReportPropertyChanging, write through SetValidValue, ReportPropertyChanged, partial Changed
 * hook. This keeps the ObjectContext change tracker in step with the fields. Three pairs of
 * navigation properties, for tblPPE, tblUser and tblLocation, each read and write one
 * EntityReference held by the RelationshipManager under a separate association name.
 * CreatetblUserPPE sets all four scalars, none of which are nullable.
 */
namespace TelviVia
{
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblUserPPE")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class tblUserPPE : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblUserPPE object.
        /// </summary>
        /// <param name="user_ppe_guid">Initial value of the user_ppe_guid property.</param>
        /// <param name="user_guid">Initial value of the user_guid property.</param>
        /// <param name="location_id">Initial value of the location_id property.</param>
        /// <param name="ppe_id">Initial value of the ppe_id property.</param>
        public static tblUserPPE CreatetblUserPPE(global::System.Guid user_ppe_guid, global::System.Guid user_guid, global::System.Int32 location_id, global::System.Int32 ppe_id)
        {
            // Each assignment below runs the full setter, hooks and change reports included, on an
            // object that no context tracks yet.
            tblUserPPE tblUserPPE = new tblUserPPE();
            tblUserPPE.user_ppe_guid = user_ppe_guid;
            tblUserPPE.user_guid = user_guid;
            tblUserPPE.location_id = location_id;
            tblUserPPE.ppe_id = ppe_id;
            return tblUserPPE;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid user_ppe_guid
        {
            get
            {
                return this._user_ppe_guid;
            }
            set
            {
                // Key guard: the same GUID is a no-op. A new GUID on an attached entity that is
                // not newly added fails in ReportPropertyChanging, because Entity Framework keeps
                // keys fixed after attach.
                if (this._user_ppe_guid != value)
                {
                    this.Onuser_ppe_guidChanging(value);
                    this.ReportPropertyChanging("user_ppe_guid");
                    // Guid is a value type, so SetValidValue returns it as is.
                    this._user_ppe_guid = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("user_ppe_guid");
                    this.Onuser_ppe_guidChanged();
                }
            }
        }
        /// <summary>
        /// Assign through user_ppe_guid rather than this field, or the change tracker never hears
        /// of the edit.
        /// </summary>
        private global::System.Guid _user_ppe_guid;
        partial void Onuser_ppe_guidChanging(global::System.Guid value);
        partial void Onuser_ppe_guidChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid user_guid
        {
            get
            {
                return this._user_guid;
            }
            set
            {
                // Non-key setters report every assignment, even one equal to the current value.
                this.Onuser_guidChanging(value);
                this.ReportPropertyChanging("user_guid");
                this._user_guid = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("user_guid");
                // The Changed hook runs after ReportPropertyChanged, so by then listeners have
                // already seen the new user GUID.
                this.Onuser_guidChanged();
            }
        }
        private global::System.Guid _user_guid;
        partial void Onuser_guidChanging(global::System.Guid value);
        partial void Onuser_guidChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 location_id
        {
            get
            {
                return this._location_id;
            }
            set
            {
                this.Onlocation_idChanging(value);
                this.ReportPropertyChanging("location_id");
                // Int32 ids are stored without range checks. location_id here and the tblLocation
                // navigation property below are separate members, and this class writes neither
                // from the other.
                this._location_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("location_id");
                this.Onlocation_idChanged();
            }
        }
        private global::System.Int32 _location_id;
        partial void Onlocation_idChanging(global::System.Int32 value);
        partial void Onlocation_idChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 ppe_id
        {
            get
            {
                return this._ppe_id;
            }
            set
            {
                this.Onppe_idChanging(value);
                this.ReportPropertyChanging("ppe_id");
                // ppe_id is likewise a plain Int32 column; with the default constructor it starts
                // at 0 until set.
                this._ppe_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("ppe_id");
                this.Onppe_idChanged();
            }
        }
        private global::System.Int32 _ppe_id;
        partial void Onppe_idChanging(global::System.Int32 value);
        partial void Onppe_idChanged();
        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblPPEtblUserPPE", "tblPPE")]
        public tblPPE tblPPE
        {
            get
            {
                // Reads Value on the tblPPE reference, which is null until a related tblPPE is
                // present in the relationship manager.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblPPE>("SoldarixModel.tblPPEtblUserPPE", "tblPPE").Value;
            }
            // Setting replaces the PPE on the shared reference, and null detaches the relationship
            // without deleting the tblPPE.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblPPE>("SoldarixModel.tblPPEtblUserPPE", "tblPPE").Value = value;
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
                // Hands out the reference object that the tblPPE property wraps, so callers can
                // Load it or test IsLoaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblPPE>("SoldarixModel.tblPPEtblUserPPE", "tblPPE");
            }
            set
            {
                // Used when a DataContract serializer rebuilds the graph; a null value is skipped
                // so the current reference is kept.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblPPE>("SoldarixModel.tblPPEtblUserPPE", "tblPPE", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblUsertblUserPPE", "tblUser")]
        public tblUser tblUser
        {
            get
            {
                // Uses a different association name than tblUserLocation does, so the two entities
                // hold separate references to their users.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserPPE", "tblUser").Value;
            }
            // Null clears the link to the user without touching the user row.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserPPE", "tblUser").Value = value;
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
                // Returns the same EntityReference object the tblUser property reads, exposed for
                // Load, IsLoaded and EntityKey access.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserPPE", "tblUser");
            }
            set
            {
                // Ignores null, so a deserialized object with no user reference does not wipe one
                // already set.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUser>("SoldarixModel.tblUsertblUserPPE", "tblUser", value);
                }
            }
        }
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblLocationtblUserPPE", "tblLocation")]
        public tblLocation tblLocation
        {
            get
            {
                // Null when no tblLocation is related in memory, so check it before reading
                // location fields.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblUserPPE", "tblLocation").Value;
            }
            // Assigning null removes only the relationship.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblUserPPE", "tblLocation").Value = value;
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
                // Reference form of tblLocation, for loading and key inspection.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblLocation>("SoldarixModel.tblLocationtblUserPPE", "tblLocation");
            }
            set
            {
                // As with the other reference setters, null leaves the reference unchanged and any
                // other value goes to InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblLocation>("SoldarixModel.tblLocationtblUserPPE", "tblLocation", value);
                }
            }
        }

        #endregion

    }
}
