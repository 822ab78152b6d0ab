/*
 * Models a supplier of a client as an Entity Framework entity keyed by supplier_guid, with three
 * review flags, an optional acceptance date and an optional user Guid. Its related users and
 * trades are reached through two EntityCollections from the RelationshipManager, not through
 * stored fields. tblSupplierTrade names the tblSuppliertblSupplierTrade association from the other
 * end, so a trade added to tblSupplierTrades also gets this supplier as its tblSupplier. Scalar
 * setters wrap each write in change notifications for the tracker.
 */
namespace TelviVia
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="SoldarixModel", Name="tblSupplier")]
    public class tblSupplier : EntityObject
    {
        private Guid _supplier_guid;
        private int _client_id;
        private string _supplier_name;
        /// <summary>
        /// A plain nullable Guid with no navigation property of its own. The tblUsers collection
        /// runs through a separate association, and this class does not keep that collection in
        /// step with this field.
        /// </summary>
        private Guid? _user_guid;
        private DateTime? _acceptance_date;
        private bool _is_method_statement;
        private bool _is_risk_assessment;
        private bool _is_manager_reviewed;

        /// <summary>
        /// Requires the name and the three flags; user_guid and acceptance_date stay null. Example:
        /// CreatetblSupplier(g, 2, null, true, false, false) throws, because the supplier_name
        /// setter rejects null.
        /// </summary>
        public static tblSupplier CreatetblSupplier(Guid supplier_guid, int client_id, string supplier_name, bool is_method_statement, bool is_risk_assessment, bool is_manager_reviewed)
        {
            return new tblSupplier { supplier_guid = supplier_guid, client_id = client_id, supplier_name = supplier_name, is_method_statement = is_method_statement, is_risk_assessment = is_risk_assessment, is_manager_reviewed = is_manager_reviewed };
        }

        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false), DataMember]
        public Guid supplier_guid
        {
            get
            {
                return this._supplier_guid;
            }
            set
            {
                // Key guard: an unchanged supplier_guid sends no notification, so reassigning it
                // on an attached entity does not trip the tracker's key-change check.
                if (this._supplier_guid != value)
                {
                    this.ReportPropertyChanging("supplier_guid");
                    this._supplier_guid = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("supplier_guid");
                }
            }
        }

        /// <summary>
        /// Only an integer column; no navigation property here exposes the client it names.
        /// </summary>
        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public int client_id
        {
            get
            {
                return this._client_id;
            }
            set
            {
                this.ReportPropertyChanging("client_id");
                this._client_id = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("client_id");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public string supplier_name
        {
            get
            {
                return this._supplier_name;
            }
            set
            {
                this.ReportPropertyChanging("supplier_name");
                // The false argument makes a null name throw a ConstraintException; an empty
                // string is stored.
                this._supplier_name = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("supplier_name");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public Guid? user_guid
        {
            get
            {
                return this._user_guid;
            }
            set
            {
                this.ReportPropertyChanging("user_guid");
                this._user_guid = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("user_guid");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public DateTime? acceptance_date
        {
            get
            {
                return this._acceptance_date;
            }
            set
            {
                this.ReportPropertyChanging("acceptance_date");
                // Null is stored as given, and no setter links this date to is_manager_reviewed or
                // the other flags.
                this._acceptance_date = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("acceptance_date");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public bool is_method_statement
        {
            get
            {
                return this._is_method_statement;
            }
            set
            {
                this.ReportPropertyChanging("is_method_statement");
                this._is_method_statement = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("is_method_statement");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false), DataMember]
        public bool is_risk_assessment
        {
            get
            {
                return this._is_risk_assessment;
            }
            set
            {
                this.ReportPropertyChanging("is_risk_assessment");
                this._is_risk_assessment = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("is_risk_assessment");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public bool is_manager_reviewed
        {
            get
            {
                return this._is_manager_reviewed;
            }
            set
            {
                this.ReportPropertyChanging("is_manager_reviewed");
                this._is_manager_reviewed = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("is_manager_reviewed");
            }
        }

        /// <summary>
        /// Returns the supplier's end of tblSuppliertblUser as a live collection. The setter skips
        /// null and otherwise calls InitializeRelatedCollection, so data-contract deserialization
        /// can restore it. XmlIgnore and SoapIgnore keep XML and SOAP serializers from following
        /// it.
        /// </summary>
        [XmlIgnore, DataMember, EdmRelationshipNavigationProperty("SoldarixModel", "tblSuppliertblUser", "tblUser"), SoapIgnore]
        public EntityCollection<tblUser> tblUsers
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblUser>("SoldarixModel.tblSuppliertblUser", "tblUser");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblUser>("SoldarixModel.tblSuppliertblUser", "tblUser", value);
                }
            }
        }

        /// <summary>
        /// Both this collection and tblSupplierTrade.tblSupplier use the same association and role
        /// names. Adding a trade row here therefore sets that row's tblSupplier through
        /// relationship fix-up, and the reverse also holds.
        /// </summary>
        [DataMember, EdmRelationshipNavigationProperty("SoldarixModel", "tblSuppliertblSupplierTrade", "tblSupplierTrade"), XmlIgnore, SoapIgnore]
        public EntityCollection<tblSupplierTrade> tblSupplierTrades
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblSupplierTrade>("SoldarixModel.tblSuppliertblSupplierTrade", "tblSupplierTrade");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblSupplierTrade>("SoldarixModel.tblSuppliertblSupplierTrade", "tblSupplierTrade", value);
                }
            }
        }
    }
}
