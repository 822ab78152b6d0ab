/*
 * Represents a tblUser row from SoldarixModel as a change-tracked Entity Framework object. The row
 * holds a GUID key, client and supplier identifiers, a required user type, required first and last
 * names, an optional mobile and an offline flag. The factory fills every required column through
 * the setters, so the same notifications and null checks apply as for later edits. Navigation
 * properties reach the supplier and user type as single references and eight related sets,
 * including the tblTime records, as collections. Each is resolved through the RelationshipManager
 * by a qualified association name and role that must match its attribute and the other end.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// IsReference = true lets DataContract serialization write shared objects once. This matters
    /// because tblUser.tblTimes and tblTime.tblUser point at each other.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblUser")]
    public class tblUser : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Every scalar except mobile is a parameter. first_name and last_name pass false to
        /// SetValidValue, so a null name makes the factory throw before it returns an object.
        /// Numeric and GUID values are stored without range checks.
        /// </summary>
        public static tblUser CreatetblUser(System.Guid user_guid, int client_id, System.Guid supplier_guid, int user_type_id, string first_name, string last_name, bool is_offline)
        {
            tblUser tblUser = new tblUser();
            tblUser.user_guid = user_guid;
            tblUser.client_id = client_id;
            tblUser.supplier_guid = supplier_guid;
            tblUser.user_type_id = user_type_id;
            tblUser.first_name = first_name;
            tblUser.last_name = last_name;
            tblUser.is_offline = is_offline;
            return tblUser;
        }

        #endregion

        #region Primitive Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public System.Guid user_guid
        {
            get { return _user_guid; }
            set
            {
                // The key setter skips assignments of the GUID already held, so re-setting the
                // same key raises no change notification.
                if (_user_guid != value)
                {
                    ReportPropertyChanging("user_guid");
                    _user_guid = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("user_guid");
                }
            }
        }
        private System.Guid _user_guid;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int client_id
        {
            get { return _client_id; }
            set
            {
                // Non-key setters have no equality check, so assigning an unchanged value still
                // raises both notifications.
                ReportPropertyChanging("client_id");
                _client_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("client_id");
            }
        }
        private int _client_id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public System.Guid supplier_guid
        {
            get { return _supplier_guid; }
            set
            {
                ReportPropertyChanging("supplier_guid");
                _supplier_guid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("supplier_guid");
            }
        }
        private System.Guid _supplier_guid;

        /// <summary>
        /// Required int here, while tblTime.user_type_id is nullable. This class does not link the
        /// two values.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int user_type_id
        {
            get { return _user_type_id; }
            set
            {
                ReportPropertyChanging("user_type_id");
                _user_type_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("user_type_id");
            }
        }
        private int _user_type_id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string first_name
        {
            get { return _first_name; }
            set
            {
                ReportPropertyChanging("first_name");
                // The false flag makes SetValidValue throw on null instead of storing it.
                // ReportPropertyChanging has already run by then, and ReportPropertyChanged is
                // never reached.
                _first_name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("first_name");
            }
        }
        private string _first_name;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string last_name
        {
            get { return _last_name; }
            set
            {
                ReportPropertyChanging("last_name");
                _last_name = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("last_name");
            }
        }
        private string _last_name;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string mobile
        {
            get { return _mobile; }
            set
            {
                ReportPropertyChanging("mobile");
                // Passing true allows null, so mobile is the one optional string and is not a
                // factory parameter.
                _mobile = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("mobile");
            }
        }
        private string _mobile;

        /// <summary>
        /// Required bool supplied by the factory. The class attaches no other behaviour to it.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public bool is_offline
        {
            get { return _is_offline; }
            set
            {
                ReportPropertyChanging("is_offline");
                _is_offline = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("is_offline");
            }
        }
        private bool _is_offline;

        #endregion

        #region Navigation Properties

        /// <summary>
        /// Single-valued end of SoldarixModel.tblSuppliertblUser. The getter returns Value, which
        /// is null when no supplier is attached or loaded. Assigning through the setter, null
        /// included, changes the relationship itself. The scalar supplier_guid above is a separate
        /// field that this property does not read or write.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblSuppliertblUser", "tblSupplier")]
        public tblSupplier tblSupplier
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblSupplier>("SoldarixModel.tblSuppliertblUser", "tblSupplier").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblSupplier>("SoldarixModel.tblSuppliertblUser", "tblSupplier").Value = value;
            }
        }

        /// <summary>
        /// Exposes the EntityReference so callers can load or inspect the supplier link. The setter
        /// ignores null and keeps the existing reference, and Browsable(false) hides the property
        /// from designer grids.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public EntityReference<tblSupplier> tblSupplierReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblSupplier>("SoldarixModel.tblSuppliertblUser", "tblSupplier");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblSupplier>("SoldarixModel.tblSuppliertblUser", "tblSupplier", value);
                }
            }
        }

        /// <summary>
        /// Single-valued end of SoldarixModel.tblUserTypetblUser, handled the same way as
        /// tblSupplier: Value is null until a user type is attached or loaded.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUserTypetblUser", "tblUserType")]
        public tblUserType tblUserType
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUserType>("SoldarixModel.tblUserTypetblUser", "tblUserType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUserType>("SoldarixModel.tblUserTypetblUser", "tblUserType").Value = value;
            }
        }

        /// <summary>
        /// Same pattern as tblSupplierReference: null assignments are ignored.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public EntityReference<tblUserType> tblUserTypeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUserType>("SoldarixModel.tblUserTypetblUser", "tblUserType");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUserType>("SoldarixModel.tblUserTypetblUser", "tblUserType", value);
                }
            }
        }

        /// <summary>
        /// Collection ends follow one pattern. The getter returns the RelationshipManager's
        /// collection for the association, so adding or removing items changes relationships. The
        /// setter ignores null and otherwise initializes the collection with the one given.
        /// XmlIgnore and SoapIgnore keep these collections out of XML and SOAP output, while
        /// DataMember keeps them in DataContract output.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblUserLocation", "tblUserLocation")]
        public EntityCollection<tblUserLocation> tblUserLocations
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblUserLocation>("SoldarixModel.tblUsertblUserLocation", "tblUserLocation");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblUserLocation>("SoldarixModel.tblUsertblUserLocation", "tblUserLocation", value);
                }
            }
        }

        /// <summary>
        /// The property name differs from the type and association names. Only the association name
        /// "SoldarixModel.tblUsertblBRARIVEL" and the role "tblBRARIVEL" tie it to the model, so those must
        /// stay in step with the other end.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblBRARIVEL", "tblBRARIVEL")]
        public EntityCollection<tblBRARIVEL> tblCSC
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblBRARIVEL>("SoldarixModel.tblUsertblBRARIVEL", "tblBRARIVEL");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblBRARIVEL>("SoldarixModel.tblUsertblBRARIVEL", "tblBRARIVEL", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblUserPPE", "tblUserPPE")]
        public EntityCollection<tblUserPPE> tblUserPPEs
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblUserPPE>("SoldarixModel.tblUsertblUserPPE", "tblUserPPE");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblUserPPE>("SoldarixModel.tblUsertblUserPPE", "tblUserPPE", value);
                }
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblFingerPrint", "tblFingerPrint")]
        public EntityCollection<tblFingerPrint> tblFingerPrints
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblFingerPrint>("SoldarixModel.tblUsertblFingerPrint", "tblFingerPrint");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblFingerPrint>("SoldarixModel.tblUsertblFingerPrint", "tblFingerPrint", value);
                }
            }
        }
        
        /// <summary>
        /// This association is named FK_tblBREEAMTemplate_tblUsers rather than following the
        /// tblUser-plus-type pattern. The getter and setter strings must repeat that exact name.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "FK_tblBREEAMTemplate_tblUsers", "tblBREEAMTemplate")]
        public EntityCollection<tblBREEAMTemplate> tblBREEAMTemplates
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblBREEAMTemplate>("SoldarixModel.FK_tblBREEAMTemplate_tblUsers", "tblBREEAMTemplate");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblBREEAMTemplate>("SoldarixModel.FK_tblBREEAMTemplate_tblUsers", "tblBREEAMTemplate", value);
                }
            }
        }

        /// <summary>
        /// Other end of tblTime.tblUser. Both use SoldarixModel.tblUsertblTime, so adding a tblTime
        /// here sets its tblUser, and setting a tblTime's tblUser adds it here.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblTime", "tblTime")]
        public EntityCollection<tblTime> tblTimes
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblTime>("SoldarixModel.tblUsertblTime", "tblTime");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblTime>("SoldarixModel.tblUsertblTime", "tblTime", value);
                }
            }
        }

        /// <summary>
        /// Collection end of SoldarixModel.tblUsertblQualification. Null assignments are ignored.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblQualification", "tblQualification")]
        public EntityCollection<tblQualification> tblQualifications
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblQualification>("SoldarixModel.tblUsertblQualification", "tblQualification");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblQualification>("SoldarixModel.tblUsertblQualification", "tblQualification", value);
                }
            }
        }

        /// <summary>
        /// Collection end of SoldarixModel.tblUsertblUserToken. Null assignments are ignored.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblUserToken", "tblUserToken")]
        public EntityCollection<tblUserToken> tblUserTokens
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblUserToken>("SoldarixModel.tblUsertblUserToken", "tblUserToken");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblUserToken>("SoldarixModel.tblUsertblUserToken", "tblUserToken", value);
                }
            }
        }

        #endregion
        
    }
}
