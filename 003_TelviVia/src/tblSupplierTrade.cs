/*
 * Links one supplier to one trade as its own Entity Framework entity, keyed by sup_trade_guid
 * rather than by the supplier and trade pair. It carries supplier_guid and trade_id as ordinary
 * scalar columns. It also carries tblSupplier and tblTrade reference navigations, which the
 * RelationshipManager resolves by association and role name. Scalar setters notify the change
 * tracker around each write.
 */
namespace TelviVia
{
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="SoldarixModel", Name="tblSupplierTrade")]
    public class tblSupplierTrade : EntityObject
    {
        private Guid _supplier_guid;
        private int _trade_id;
        private Guid _sup_trade_guid;

        /// <summary>
        /// All three values are required. Since only sup_trade_guid is the key, nothing in this
        /// class stops two rows from sharing a supplier_guid and trade_id. Each row needs a Guid of
        /// its own, because two tracked entities with the same key cannot be attached to one
        /// context.
        /// </summary>
        public static tblSupplierTrade CreatetblSupplierTrade(Guid supplier_guid, int trade_id, Guid sup_trade_guid)
        {
            return new tblSupplierTrade { supplier_guid = supplier_guid, trade_id = trade_id, sup_trade_guid = sup_trade_guid };
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public Guid supplier_guid
        {
            get
            {
                return this._supplier_guid;
            }
            set
            {
                // supplier_guid is not a key member, so unlike sup_trade_guid its setter notifies
                // on every assignment, even an unchanged one.
                this.ReportPropertyChanging("supplier_guid");
                this._supplier_guid = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("supplier_guid");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false), DataMember]
        public int trade_id
        {
            get
            {
                return this._trade_id;
            }
            set
            {
                this.ReportPropertyChanging("trade_id");
                this._trade_id = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("trade_id");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public Guid sup_trade_guid
        {
            get
            {
                return this._sup_trade_guid;
            }
            set
            {
                // The equality check lets the same key be reassigned without reporting a key
                // change, which the tracker rejects for attached entities.
                if (this._sup_trade_guid != value)
                {
                    this.ReportPropertyChanging("sup_trade_guid");
                    this._sup_trade_guid = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("sup_trade_guid");
                }
            }
        }

        /// <summary>
        /// Reads the related trade through the tblTrade role of tblTradetblSupplierTrade; the
        /// getter returns null when the trade is not loaded or not linked. Assigning a trade
        /// replaces the link, and assigning null removes it.
        /// </summary>
        [DataMember, SoapIgnore, EdmRelationshipNavigationProperty("SoldarixModel", "tblTradetblSupplierTrade", "tblTrade"), XmlIgnore]
        public tblTrade tblTrade
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblTrade>("SoldarixModel.tblTradetblSupplierTrade", "tblTrade").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblTrade>("SoldarixModel.tblTradetblSupplierTrade", "tblTrade").Value = value;
            }
        }

        /// <summary>
        /// Exposes the EntityReference so callers can call Load or read the EntityKey;
        /// Browsable(false) hides it from property grids. The setter ignores null and passes any
        /// other value to InitializeRelatedReference for data-contract deserialization.
        /// </summary>
        [Browsable(false), DataMember]
        public EntityReference<tblTrade> tblTradeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblTrade>("SoldarixModel.tblTradetblSupplierTrade", "tblTrade");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblTrade>("SoldarixModel.tblTradetblSupplierTrade", "tblTrade", value);
                }
            }
        }

        /// <summary>
        /// This is the other end of the association whose supplier side is
        /// tblSupplier.tblSupplierTrades. Setting it adds this row to that supplier's collection,
        /// and assigning null removes the row from it.
        /// </summary>
        [XmlIgnore, DataMember, SoapIgnore, EdmRelationshipNavigationProperty("SoldarixModel", "tblSuppliertblSupplierTrade", "tblSupplier")]
        public tblSupplier tblSupplier
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblSupplier>("SoldarixModel.tblSuppliertblSupplierTrade", "tblSupplier").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblSupplier>("SoldarixModel.tblSuppliertblSupplierTrade", "tblSupplier").Value = value;
            }
        }

        /// <summary>
        /// Like tblTradeReference, this gives access to Load and EntityKey for the supplier end.
        /// The setter ignores null.
        /// </summary>
        [Browsable(false), DataMember]
        public EntityReference<tblSupplier> tblSupplierReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblSupplier>("SoldarixModel.tblSuppliertblSupplierTrade", "tblSupplier");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblSupplier>("SoldarixModel.tblSuppliertblSupplierTrade", "tblSupplier", value);
                }
            }
        }
    }

}
