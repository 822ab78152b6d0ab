/*
 * Maps a site-card row of the SoldarixModel as an Entity Framework EntityObject. Every scalar
 * setter reports the change before and after storing the value, which is how the context's change
 * tracking and any property-change listeners learn of edits. Three navigation pairs reach the
 * related user, occupation and visit type through the entity's RelationshipManager, each looked up
 * by association name and role. The Reference members expose the underlying EntityReference
 * objects for loading and attaching.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// A user's site card (tblUser.tblCSC): number, card type, occupation, visit type, expiry and flags.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblBRARIVEL")]
    public class tblBRARIVEL : EntityObject
    {
        #region Primitive Properties

        /// <summary>
        /// The entity key. Because the value is a Guid set by the caller, a new row needs it
        /// assigned before it is added.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public Guid id
        {
            get { return _id; }
            set
            {
                // ReportPropertyChanging has to come before the field changes and
                // ReportPropertyChanged after it, so the context can record the old and new values
                // in order.
                ReportPropertyChanging("id");
                _id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("id");
            }
        }
        private Guid _id;

        /// <summary>
        /// A Guid that cannot be null; an unset value is Guid.Empty, not null.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public Guid user_guid
        {
            get { return _user_guid; }
            set
            {
                ReportPropertyChanging("user_guid");
                _user_guid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("user_guid");
            }
        }
        private Guid _user_guid;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string no
        {
            get { return _no; }
            set
            {
                ReportPropertyChanging("no");
                // The true argument lets null through; a false here would make SetValidValue
                // reject null.
                _no = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("no");
            }
        }
        private string _no;

        /// <summary>
        /// Optional; it names an id in tblBRARIVELCardType.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<int> cardtype_id
        {
            get { return _cardtype_id; }
            set
            {
                ReportPropertyChanging("cardtype_id");
                _cardtype_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("cardtype_id");
            }
        }
        private Nullable<int> _cardtype_id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<int> occupation_id
        {
            get { return _occupation_id; }
            set
            {
                ReportPropertyChanging("occupation_id");
                _occupation_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("occupation_id");
            }
        }
        private Nullable<int> _occupation_id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<int> visit_type_id
        {
            get { return _visit_type_id; }
            set
            {
                ReportPropertyChanging("visit_type_id");
                _visit_type_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("visit_type_id");
            }
        }
        private Nullable<int> _visit_type_id;

        /// <summary>
        /// Cannot be null, so a card created without setting it is saved with 0.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int accreditation_id
        {
            get { return _accreditation_id; }
            set
            {
                ReportPropertyChanging("accreditation_id");
                _accreditation_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("accreditation_id");
            }
        }
        private int _accreditation_id;

        /// <summary>
        /// The plain bool flags default to false on a new object.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                ReportPropertyChanging("enabled");
                _enabled = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("enabled");
            }
        }
        private bool _enabled;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public bool allow_passback
        {
            get { return _allow_passback; }
            set
            {
                ReportPropertyChanging("allow_passback");
                _allow_passback = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("allow_passback");
            }
        }
        private bool _allow_passback;

        /// <summary>
        /// Optional; null is stored when no expiry date is set.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<DateTime> valid_until
        {
            get { return _valid_until; }
            set
            {
                ReportPropertyChanging("valid_until");
                _valid_until = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("valid_until");
            }
        }
        private Nullable<DateTime> _valid_until;

        #endregion

        #region Navigation Properties

        /// <summary>
        /// XmlIgnore and SoapIgnore keep the related object out of XML and SOAP serialization,
        /// while DataMember keeps it in data-contract serialization.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblBRARIVEL", "tblUser")]
        public tblUser tblUser
        {
            // Returns Value of the EntityReference, so it is null while the related user is not
            // set or not loaded.
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblBRARIVEL", "tblUser").Value; }
            // Assigning Value changes the relationship in the context rather than an ordinary
            // field.
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblBRARIVEL", "tblUser").Value = value; }
        }

        /// <summary>
        /// Browsable(false) hides the raw reference from designers' property grids.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public EntityReference<tblUser> tblUserReference
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblBRARIVEL", "tblUser"); }
            set
            {
                // A null reference is ignored. Otherwise InitializeRelatedReference attaches the
                // given reference object, as when a serialized entity is restored.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUser>("SoldarixModel.tblUsertblBRARIVEL", "tblUser", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblOccupationtblBRARIVEL", "tblOccupation")]
        public tblOccupation tblOccupation
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblOccupation>("SoldarixModel.tblOccupationtblBRARIVEL", "tblOccupation").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblOccupation>("SoldarixModel.tblOccupationtblBRARIVEL", "tblOccupation").Value = value; }
        }

        [DataMember]
        [Browsable(false)]
        public EntityReference<tblOccupation> tblOccupationReference
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblOccupation>("SoldarixModel.tblOccupationtblBRARIVEL", "tblOccupation"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblOccupation>("SoldarixModel.tblOccupationtblBRARIVEL", "tblOccupation", value);
                }
            }
        }

        /// <summary>
        /// The association and role names must match the SoldarixModel mapping exactly, because the
        /// RelationshipManager looks them up as strings.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblCSCStblVisitType", "tblVisitType")]
        public tblVisitType tblVisitType
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblVisitType>("SoldarixModel.tblCSCStblVisitType", "tblVisitType").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblVisitType>("SoldarixModel.tblCSCStblVisitType", "tblVisitType").Value = value; }
        }

        [DataMember]
        [Browsable(false)]
        public EntityReference<tblVisitType> tblVisitTypeReference
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblVisitType>("SoldarixModel.tblCSCStblVisitType", "tblVisitType"); }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblVisitType>("SoldarixModel.tblCSCStblVisitType", "tblVisitType", value);
                }
            }
        }

        #endregion
    }
}
