/*
 * Maps one fingerprint template record onto an Entity Framework EntityObject: a Guid key, the
 * owning user's Guid, an integer finger position and an optional template byte array. Unlike the
 * plain lookup classes, it also reaches its user through the tblUsertblFingerPrint relationship of
 * SoldarixModel, via the entity's RelationshipManager. tblUser gives or sets the related object.
 * tblUserReference gives the EntityReference that holds it, for loading and for serialization. The
 * scalar setters report each change before and after storing it.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// One serialized fingerprint template of a user, at its finger position.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblFingerPrint")]
    public class tblFingerPrint : EntityObject
    {
        #region Primitive Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public Guid fingerprint_guid
        {
            get { return _fingerprint_guid; }
            set
            {
                ReportPropertyChanging("fingerprint_guid");
                _fingerprint_guid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("fingerprint_guid");
            }
        }
        private Guid _fingerprint_guid;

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

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int finger_position
        {
            get { return _finger_position; }
            set
            {
                ReportPropertyChanging("finger_position");
                _finger_position = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("finger_position");
            }
        }
        private int _finger_position;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public byte[] fingerprint_template
        {
            get { return StructuralObject.GetValidValue(_fingerprint_template); }
            set
            {
                ReportPropertyChanging("fingerprint_template");
                _fingerprint_template = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("fingerprint_template");
            }
        }
        private byte[] _fingerprint_template;

        #endregion

        #region Navigation Properties

        /// <summary>
        /// XmlIgnore and SoapIgnore keep the user object out of XML and SOAP serialization.
        /// DataMember keeps it in DataContract serialization, where IsReference on the class writes
        /// a repeated object as a reference.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblFingerPrint", "tblUser")]
        public tblUser tblUser
        {
            // Both properties look up the same reference by relationship name and role, so tblUser
            // and tblUserReference always show one and the same related user.
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblFingerPrint", "tblUser").Value; }
            set { ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblFingerPrint", "tblUser").Value = value; }
        }

        [DataMember]
        [Browsable(false)]
        public EntityReference<tblUser> tblUserReference
        {
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblFingerPrint", "tblUser"); }
            set
            {
                // A null reference is ignored and the existing one stays. A non-null one, such as
                // a DataContract deserializer sets, initializes the relationship from it.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUser>("SoldarixModel.tblUsertblFingerPrint", "tblUser", value);
                }
            }
        }

        #endregion
    }
}
