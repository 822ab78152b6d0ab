/*
 * Entity Framework entity for one tblUserToken row: an Int32 key, the owning user's GUID, a byte
 * token type and a required string token id. Setters run the partial Changing hook,
 * ReportPropertyChanging, a SetValidValue write, ReportPropertyChanged and the partial Changed
 * hook, in that order. This lets the ObjectContext change tracker and property listeners see each
 * edit. tblUser and tblUserReference share one EntityReference under the tblUsertblUserToken
 * association. CreatetblUserToken sets all four scalars, and a null token id makes it throw.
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
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblUserToken")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class tblUserToken : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblUserToken object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        /// <param name="user_guid">Initial value of the user_guid property.</param>
        /// <param name="token_type">Initial value of the token_type property.</param>
        /// <param name="user_token_id">Initial value of the user_token_id property.</param>
        public static tblUserToken CreatetblUserToken(global::System.Int32 id, global::System.Guid user_guid, global::System.Byte token_type, global::System.String user_token_id)
        {
            // If user_token_id is null, the fourth assignment throws and no object is returned;
            // the three earlier assignments have already run on the discarded instance.
            tblUserToken tblUserToken = new tblUserToken();
            tblUserToken.id = id;
            tblUserToken.user_guid = user_guid;
            tblUserToken.token_type = token_type;
            tblUserToken.user_token_id = user_token_id;
            return tblUserToken;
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
                return this._id;
            }
            set
            {
                // The Int32 key is compared first, so writing the same id is a no-op. Changing it
                // on an attached entity that is not newly added is refused by
                // ReportPropertyChanging.
                if (this._id != value)
                {
                    this.OnidChanging(value);
                    this.ReportPropertyChanging("id");
                    this._id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                    this.OnidChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the key; writing it directly bypasses change tracking.
        /// </summary>
        private global::System.Int32 _id;
        partial void OnidChanging(global::System.Int32 value);
        partial void OnidChanged();
        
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
                // There is no equality test, so every assignment is reported even when the GUID is
                // unchanged.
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
        public global::System.Byte token_type
        {
            get
            {
                return this._token_type;
            }
            set
            {
                this.Ontoken_typeChanging(value);
                this.ReportPropertyChanging("token_type");
                // token_type is a Byte from 0 to 255, and SetValidValue leaves it unchanged.
                this._token_type = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("token_type");
                this.Ontoken_typeChanged();
            }
        }
        private global::System.Byte _token_type;
        partial void Ontoken_typeChanging(global::System.Byte value);
        partial void Ontoken_typeChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String user_token_id
        {
            get
            {
                return this._user_token_id;
            }
            set
            {
                this.Onuser_token_idChanging(value);
                this.ReportPropertyChanging("user_token_id");
                // The false argument marks the string as non-nullable, so null raises a
                // ConstraintException here. This happens after ReportPropertyChanging has already
                // been called, so the field keeps its old value and ReportPropertyChanged and the
                // Changed hook never run. Only null is rejected; this setter has no length check.
                this._user_token_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("user_token_id");
                this.Onuser_token_idChanged();
            }
        }
        /// <summary>
        /// Null on an object made with the default constructor until the setter or factory assigns
        /// it, even though the setter itself refuses null.
        /// </summary>
        private global::System.String _user_token_id;
        partial void Onuser_token_idChanging(global::System.String value);
        partial void Onuser_token_idChanged();
        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblUsertblUserToken", "tblUser")]
        public tblUser tblUser
        {
            get
            {
                // Null when the relationship manager knows no related user, so test it before use.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserToken", "tblUser").Value;
            }
            // Setting null drops the relationship to the user but not the user itself.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserToken", "tblUser").Value = value;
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
                // Returns the EntityReference itself, for Load, IsLoaded or reading its EntityKey
                // without fetching the user.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblUserToken", "tblUser");
            }
            set
            {
                // This setter serves deserialization; null is skipped and the current reference
                // stays.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUser>("SoldarixModel.tblUsertblUserToken", "tblUser", value);
                }
            }
        }

        #endregion

    }
}
