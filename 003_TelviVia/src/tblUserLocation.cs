/*
 * Entity Framework entity mapping one tblUserLocation row, which ties a user GUID to a location id
 * with two flags and a byte access level. Each scalar property keeps its value in a private field.
 * Every assignment runs a partial Changing hook, ReportPropertyChanging, the field write,
 * ReportPropertyChanged and a partial Changed hook, so the owning ObjectContext can track edits.
 * tblUser and tblUserReference both reach one EntityReference for the tblUsertblUserLocation
 * association through the RelationshipManager, so a change made through one shows in the other.
 * CreatetblUserLocation sets all six non-nullable scalars in one call.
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
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblUserLocation")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class tblUserLocation : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblUserLocation object.
        /// </summary>
        /// <param name="user_location_guid">Initial value of the user_location_guid property.</param>
        /// <param name="user_guid">Initial value of the user_guid property.</param>
        /// <param name="location_id">Initial value of the location_id property.</param>
        /// <param name="is_jobsafety">Initial value of the is_jobsafety property.</param>
        /// <param name="is_inducted">Initial value of the is_inducted property.</param>
        /// <param name="access_level_id">Initial value of the access_level_id property.</param>
        public static tblUserLocation CreatetblUserLocation(global::System.Guid user_location_guid, global::System.Guid user_guid, global::System.Int32 location_id, global::System.Boolean is_jobsafety, global::System.Boolean is_inducted, global::System.Byte access_level_id)
        {
            // The factory assigns through the public setters, so each value raises the usual
            // notifications. The new object belongs to no context until a caller adds it.
            tblUserLocation tblUserLocation = new tblUserLocation();
            tblUserLocation.user_location_guid = user_location_guid;
            tblUserLocation.user_guid = user_guid;
            tblUserLocation.location_id = location_id;
            tblUserLocation.is_jobsafety = is_jobsafety;
            tblUserLocation.is_inducted = is_inducted;
            tblUserLocation.access_level_id = access_level_id;
            return tblUserLocation;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid user_location_guid
        {
            get
            {
                return this._user_location_guid;
            }
            set
            {
                // Only the key setter compares first, so assigning the GUID it already holds does
                // nothing. A different GUID on an entity that is attached and not newly added is
                // refused inside ReportPropertyChanging, because Entity Framework does not let a
                // key change once attached.
                if (this._user_location_guid != value)
                {
                    // The Changing hook sees the incoming value while the field still holds the
                    // old one. When the partial method has no implementation, the call has no
                    // effect.
                    this.Onuser_location_guidChanging(value);
                    this.ReportPropertyChanging("user_location_guid");
                    // For a Guid, SetValidValue hands back the value unchanged; its null check
                    // only matters for string properties.
                    this._user_location_guid = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    // The change is reported after the write, so listeners that read the property
                    // get the new GUID.
                    this.ReportPropertyChanged("user_location_guid");
                    this.Onuser_location_guidChanged();
                }
            }
        }
        /// <summary>
        /// Writing this field directly skips the hooks and change tracking, so even code inside the
        /// class should assign through the property.
        /// </summary>
        private global::System.Guid _user_location_guid;
        partial void Onuser_location_guidChanging(global::System.Guid value);
        partial void Onuser_location_guidChanged();
        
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
                // There is no equality check here, so assigning the current value still runs both
                // hooks and both change reports.
                this.Onuser_guidChanging(value);
                this.ReportPropertyChanging("user_guid");
                this._user_guid = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("user_guid");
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
                // There is no range check on the id, so zero or negative values are stored as
                // given.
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
        public global::System.Boolean is_jobsafety
        {
            get
            {
                return this._is_jobsafety;
            }
            set
            {
                this.Onis_jobsafetyChanging(value);
                this.ReportPropertyChanging("is_jobsafety");
                this._is_jobsafety = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("is_jobsafety");
                this.Onis_jobsafetyChanged();
            }
        }
        /// <summary>
        /// A bare new tblUserLocation() leaves this flag, is_inducted and location_id at false,
        /// false and 0 until they are set; the factory avoids relying on those defaults.
        /// </summary>
        private global::System.Boolean _is_jobsafety;
        partial void Onis_jobsafetyChanging(global::System.Boolean value);
        partial void Onis_jobsafetyChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean is_inducted
        {
            get
            {
                return this._is_inducted;
            }
            set
            {
                this.Onis_inductedChanging(value);
                this.ReportPropertyChanging("is_inducted");
                this._is_inducted = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("is_inducted");
                this.Onis_inductedChanged();
            }
        }
        private global::System.Boolean _is_inducted;
        partial void Onis_inductedChanging(global::System.Boolean value);
        partial void Onis_inductedChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte access_level_id
        {
            get
            {
                return this._access_level_id;
            }
            set
            {
                // The column is a Byte, so values run from 0 to 255. A caller holding an int must
                // cast, and an unchecked cast of 300 wraps to 44 before this setter sees it.
                this.Onaccess_level_idChanging(value);
                this.ReportPropertyChanging("access_level_id");
                this._access_level_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("access_level_id");
                this.Onaccess_level_idChanged();
            }
        }
        private global::System.Byte _access_level_id;
        partial void Onaccess_level_idChanging(global::System.Byte value);
        partial void Onaccess_level_idChanged();
        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblUsertblUserLocation", "tblUser")]
        public tblUser tblUser
        {
            get
            {
                // Value is null when no related tblUser is known to the relationship manager, so
                // callers should test it before reading user fields.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserLocation", "tblUser").Value;
            }
            // Assigning a user here sets the same reference that tblUserReference returns.
            // Assigning null removes the relationship rather than deleting the user.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserLocation", "tblUser").Value = value;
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
                // Returns the EntityReference itself, which offers Load and IsLoaded, rather than
                // the related user.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserLocation", "tblUser");
            }
            set
            {
                // A DataMember property needs a setter for deserialization. Null is ignored so the
                // existing reference survives, and a non-null reference is attached through
                // InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUser>("SoldarixModel.tblUsertblUserLocation", "tblUser", value);
                }
            }
        }

        #endregion

    }
}
