/*
 * Entity Framework entity for a tblVisitType lookup row with an Int32 key and an optional visit
 * name. Its tblBRARIVEL property returns the collection end of the tblCSCStblVisitType association
 * from the RelationshipManager, so those rows can be reached from their visit type.
 * CreatetblVisitType needs only the key.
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
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblVisitType")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class tblVisitType : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblVisitType object.
        /// </summary>
        /// <param name="visit_type_id">Initial value of the visit_type_id property.</param>
        public static tblVisitType CreatetblVisitType(global::System.Int32 visit_type_id)
        {
            // Only the key is required; visit_name stays null and the collection starts empty.
            tblVisitType tblVisitType = new tblVisitType();
            tblVisitType.visit_type_id = visit_type_id;
            return tblVisitType;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 visit_type_id
        {
            get
            {
                return this._visit_type_id;
            }
            set
            {
                // The key setter ignores an equal value. A different key on an entity attached in
                // a state other than added is refused by ReportPropertyChanging.
                if (this._visit_type_id != value)
                {
                    this.Onvisit_type_idChanging(value);
                    this.ReportPropertyChanging("visit_type_id");
                    this._visit_type_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("visit_type_id");
                    this.Onvisit_type_idChanged();
                }
            }
        }
        private global::System.Int32 _visit_type_id;
        partial void Onvisit_type_idChanging(global::System.Int32 value);
        partial void Onvisit_type_idChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String visit_name
        {
            get
            {
                return this._visit_name;
            }
            set
            {
                // There is no equality test, so even reassigning the current name raises both
                // hooks and both change reports.
                this.Onvisit_nameChanging(value);
                this.ReportPropertyChanging("visit_name");
                // The true argument lets visit_name be null, and there is no length or content
                // check.
                this._visit_name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("visit_name");
                this.Onvisit_nameChanged();
            }
        }
        /// <summary>
        /// Write through visit_name, not this field, so the change tracker records the edit.
        /// </summary>
        private global::System.String _visit_name;
        partial void Onvisit_nameChanging(global::System.String value);
        partial void Onvisit_nameChanged();
        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("SoldarixModel", "tblCSCStblVisitType", "tblBRARIVEL")]
        public EntityCollection<tblBRARIVEL> tblBRARIVEL
        {
            // Adding or removing items on the returned collection changes the association for
            // those rows rather than the rows themselves.
            get
            {
                // The returned collection is never null. It is empty when no related tblBRARIVEL rows
                // are loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblBRARIVEL>("SoldarixModel.tblCSCStblVisitType", "tblBRARIVEL");
            }
            set
            {
                // The setter exists for DataContract deserialization. A null value is ignored and
                // the current collection stays, while any other collection is passed to
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblBRARIVEL>("SoldarixModel.tblCSCStblVisitType", "tblBRARIVEL", value);
                }
            }
        }

        #endregion
    }
}
