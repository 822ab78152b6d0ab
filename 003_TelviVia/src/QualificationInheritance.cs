/*
 * Maps two Entity Framework entity types of the SoldarixModel model onto ObjectContext change
 * tracking: a qualification held by a user, and the lookup of qualification kinds. Every scalar
 * setter writes its field between ReportPropertyChanging and ReportPropertyChanged, so the tracker
 * records the old value before the write and marks the property changed after it. Navigation
 * properties hold no fields of their own. They reach related entities through the
 * RelationshipManager by an association name and a role name. The two classes name the same
 * tblQualificationtblQualificationType association from opposite ends, so a link made on either
 * side shows on the other.
 */
namespace TelviVia
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>
    /// Ties one user to one qualification type and carries an expiry and a verification flag.
    /// DataContract IsReference=true makes the DataContractSerializer write each instance once and
    /// refer back to it afterwards, which the navigation properties need because the type's
    /// tblQualifications collection links back here.
    /// </summary>
    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="SoldarixModel", Name="tblQualification")]
    public class tblQualification : EntityObject
    {
        /// <summary>
        /// Backing field for the entity key; it is written only through the id setter, so change
        /// notifications fire.
        /// </summary>
        private Guid _id;
        private Guid _user_guid;
        private int _qualification_type_id;
        private DateTime _expiry;
        private bool _verified;
        /// <summary>
        /// Left null by CreatetblQualification, and no setter ties it to _verified, so a record can
        /// be verified with no date or carry a date while unverified.
        /// </summary>
        private DateTime? _verified_date;

        /// <summary>
        /// Sets only the non-nullable scalar members; verified_date stays null and both navigation
        /// properties stay unset. Example: CreatetblQualification(g, u, 3, expiry, false) gives a
        /// detached entity with qualification_type_id 3, verified false and verified_date null.
        /// </summary>
        public static tblQualification CreatetblQualification(Guid id, Guid user_guid, int qualification_type_id, DateTime expiry, bool verified)
        {
            return new tblQualification { id = id, user_guid = user_guid, qualification_type_id = qualification_type_id, expiry = expiry, verified = verified };
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public Guid id
        {
            get
            {
                return this._id;
            }
            set
            {
                // The equality check skips notification when the same key is assigned again. The
                // change tracker rejects a reported change to a key member of an attached entity,
                // so this guard lets a caller reassign an unchanged key without that error.
                if (this._id != value)
                {
                    this.ReportPropertyChanging("id");
                    this._id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public Guid user_guid
        {
            get
            {
                return this._user_guid;
            }
            set
            {
                // Non-key setters, unlike id, notify on every assignment, so the tracker is told
                // of a change even when the value is the same.
                this.ReportPropertyChanging("user_guid");
                this._user_guid = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("user_guid");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public int qualification_type_id
        {
            get
            {
                return this._qualification_type_id;
            }
            set
            {
                this.ReportPropertyChanging("qualification_type_id");
                this._qualification_type_id = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("qualification_type_id");
            }
        }

        /// <summary>
        /// expiry is a non-nullable DateTime, so an instance built with new rather than the factory
        /// holds DateTime.MinValue until it is set.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public DateTime expiry
        {
            get
            {
                return this._expiry;
            }
            set
            {
                this.ReportPropertyChanging("expiry");
                this._expiry = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("expiry");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public bool verified
        {
            get
            {
                return this._verified;
            }
            set
            {
                this.ReportPropertyChanging("verified");
                this._verified = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("verified");
            }
        }

        /// <summary>
        /// The nullable overload of SetValidValue accepts null here, which matches IsNullable=true.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public DateTime? verified_date
        {
            get
            {
                return this._verified_date;
            }
            set
            {
                this.ReportPropertyChanging("verified_date");
                this._verified_date = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("verified_date");
            }
        }

        /// <summary>
        /// Reads the single related user through the tblUser end of tblUsertblQualification. The
        /// getter returns null when the user is not loaded or not linked, and assigning null breaks
        /// the link. XmlIgnore and SoapIgnore keep the XML and SOAP serializers from following this
        /// reference, while DataMember still carries it in data-contract serialization.
        /// </summary>
        [SoapIgnore, DataMember, EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblQualification", "tblUser"), XmlIgnore]
        public tblUser tblUser
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblQualification", "tblUser").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblQualification", "tblUser").Value = value;
            }
        }

        /// <summary>
        /// Exposes the EntityReference itself, so callers can Load the user or read its EntityKey.
        /// The setter lets the data-contract serializer restore the reference: it ignores null and
        /// passes any other value to InitializeRelatedReference instead of replacing Value.
        /// </summary>
        [DataMember, Browsable(false)]
        public EntityReference<tblUser> tblUserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblQualification", "tblUser");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUser>("SoldarixModel.tblUsertblQualification", "tblUser", value);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as tblUser, over tblQualificationtblQualificationType. The
        /// type-side end of that association is tblQualificationType.tblQualifications, so both
        /// sides must keep identical association and role strings.
        /// </summary>
        [DataMember, SoapIgnore, EdmRelationshipNavigationProperty("SoldarixModel", "tblQualificationtblQualificationType", "tblQualificationType"), XmlIgnore]
        public tblQualificationType tblQualificationType
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblQualificationType>("SoldarixModel.tblQualificationtblQualificationType", "tblQualificationType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblQualificationType>("SoldarixModel.tblQualificationtblQualificationType", "tblQualificationType").Value = value;
            }
        }

        [DataMember, Browsable(false)]
        public EntityReference<tblQualificationType> tblQualificationTypeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblQualificationType>("SoldarixModel.tblQualificationtblQualificationType", "tblQualificationType");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblQualificationType>("SoldarixModel.tblQualificationtblQualificationType", "tblQualificationType", value);
                }
            }
        }
    }
}


namespace TelviVia
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Lookup entity for qualification kinds. Each tblQualification points to one of these, and the
    /// qualifications of a type are reached through tblQualifications rather than stored here.
    /// </summary>
    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="SoldarixModel", Name="tblQualificationType")]
    public class tblQualificationType : EntityObject
    {
        private int _qualification_type_id;
        /// <summary>
        /// A byte, so sort values run from 0 to 255.
        /// </summary>
        private byte _sort;
        private string _short_desc;
        private string _full_desc;

        /// <summary>
        /// All four members are non-nullable, so the factory takes each one. Passing null for
        /// short_desc or full_desc throws in the property setter before the object is returned.
        /// </summary>
        public static tblQualificationType CreatetblQualificationType(int qualification_type_id, byte sort, string short_desc, string full_desc)
        {
            return new tblQualificationType { qualification_type_id = qualification_type_id, sort = sort, short_desc = short_desc, full_desc = full_desc };
        }

        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false), DataMember]
        public int qualification_type_id
        {
            get
            {
                return this._qualification_type_id;
            }
            set
            {
                if (this._qualification_type_id != value)
                {
                    this.ReportPropertyChanging("qualification_type_id");
                    this._qualification_type_id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("qualification_type_id");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public byte sort
        {
            get
            {
                return this._sort;
            }
            set
            {
                this.ReportPropertyChanging("sort");
                this._sort = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("sort");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false), DataMember]
        public string short_desc
        {
            get
            {
                return this._short_desc;
            }
            set
            {
                this.ReportPropertyChanging("short_desc");
                // The false argument makes SetValidValue throw a ConstraintException on null,
                // which enforces IsNullable=false; an empty string passes.
                this._short_desc = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("short_desc");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public string full_desc
        {
            get
            {
                return this._full_desc;
            }
            set
            {
                this.ReportPropertyChanging("full_desc");
                this._full_desc = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("full_desc");
            }
        }

        /// <summary>
        /// Returns the live EntityCollection for the type's end of the association. Adding a
        /// qualification here sets that qualification's tblQualificationType, because both ends
        /// share one association. The setter ignores null and otherwise calls
        /// InitializeRelatedCollection, which data-contract deserialization uses to restore the
        /// collection.
        /// </summary>
        [DataMember, EdmRelationshipNavigationProperty("SoldarixModel", "tblQualificationtblQualificationType", "tblQualification"), XmlIgnore, SoapIgnore]
        public EntityCollection<tblQualification> tblQualifications
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblQualification>("SoldarixModel.tblQualificationtblQualificationType", "tblQualification");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblQualification>("SoldarixModel.tblQualificationtblQualificationType", "tblQualification", value);
                }
            }
        }
    }

}
