/*
 * Entity Framework entity for a tblUserType lookup row holding an Int32 key and an optional name.
 * Its tblUsers property exposes the many side of the tblUserTypetblUser association as an
 * EntityCollection obtained from the RelationshipManager. CreatetblUserType needs only the key
 * because the name may be null.
 */
namespace TelviVia
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblUserType")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class tblUserType : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblUserType object.
        /// </summary>
        /// <param name="user_type_id">Initial value of the user_type_id property.</param>
        public static tblUserType CreatetblUserType(global::System.Int32 user_type_id)
        {
            // Only the key is set; user_type_name stays null until assigned.
            tblUserType tblUserType = new tblUserType();
            tblUserType.user_type_id = user_type_id;
            return tblUserType;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 user_type_id
        {
            get
            {
                return this._user_type_id;
            }
            set
            {
                // Equal keys are skipped. A different key on an attached entity that was not newly
                // added is rejected inside ReportPropertyChanging.
                if (this._user_type_id != value)
                {
                    this.Onuser_type_idChanging(value);
                    this.ReportPropertyChanging("user_type_id");
                    this._user_type_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("user_type_id");
                    this.Onuser_type_idChanged();
                }
            }
        }
        private global::System.Int32 _user_type_id;
        partial void Onuser_type_idChanging(global::System.Int32 value);
        partial void Onuser_type_idChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String user_type_name
        {
            get
            {
                return this._user_type_name;
            }
            set
            {
                // Every assignment is reported, including one equal to the current name.
                this.Onuser_type_nameChanging(value);
                this.ReportPropertyChanging("user_type_name");
                // The true argument allows null, so clearing the name is accepted while
                // user_type_id stays required.
                this._user_type_name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("user_type_name");
                this.Onuser_type_nameChanged();
            }
        }
        /// <summary>
        /// Null after the factory, which never sets the name.
        /// </summary>
        private global::System.String _user_type_name;
        partial void Onuser_type_nameChanging(global::System.String value);
        partial void Onuser_type_nameChanged();
        #endregion
        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblUserTypetblUser", "tblUser")]
        public EntityCollection<tblUser> tblUsers
        {
            get
            {
                // GetRelatedCollection always hands back a collection object, empty when no users
                // are loaded, so callers can enumerate it without a null test. Add and Remove on
                // it change the relationship for the user involved.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblUser>("SoldarixModel.tblUserTypetblUser", "tblUser");
            }
            set
            {
                // Null is ignored so the existing collection stays, and any other collection is
                // handed to InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblUser>("SoldarixModel.tblUserTypetblUser", "tblUser", value);
                }
            }
        }

        #endregion

    }
}
