/*
 * Represents a tblTrade row from SoldarixModel as a change-tracked Entity Framework object with an
 * int key, a required client_id and an optional trade_name. Each setter reports its write to the
 * object context. tblSupplierTrades exposes the related tblSupplierTrade rows as a collection,
 * resolved through the RelationshipManager by association name and role.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblTrade")]
    public class tblTrade : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Only the two non-nullable columns are parameters, so trade_name starts as null.
        /// </summary>
        public static tblTrade CreatetblTrade(int trade_id, int client_id)
        {
            tblTrade tblTrade = new tblTrade();
            tblTrade.trade_id = trade_id;
            tblTrade.client_id = client_id;
            return tblTrade;
        }

        #endregion

        #region Primitive Properties
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int trade_id
        {
            get
            {
                return _trade_id;
            }
            set
            {
                // Assigning the key value already held is skipped, so no change is reported for
                // it. client_id and trade_name report every assignment.
                if (_trade_id != value)
                {
                    ReportPropertyChanging("trade_id");
                    _trade_id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("trade_id");
                }
            }
        }
        private int _trade_id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int client_id
        {
            get
            {
                return _client_id;
            }
            set
            {
                ReportPropertyChanging("client_id");
                _client_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("client_id");
            }
        }
        private int _client_id;


        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string trade_name
        {
            get
            {
                return _trade_name;
            }
            set
            {
                ReportPropertyChanging("trade_name");
                // The true flag tells SetValidValue that null is allowed, so a null name is stored
                // rather than rejected.
                _trade_name = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("trade_name");
            }
        }
        private string _trade_name;

        #endregion

        #region Navigation Properties
        /// <summary>
        /// The returned collection is owned by the RelationshipManager, and adding or removing
        /// items changes the relationship itself. The setter ignores null and otherwise initializes
        /// the relationship with the given collection. The association string must match the
        /// attribute exactly.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblTradetblSupplierTrade", "tblSupplierTrade")]
        public EntityCollection<tblSupplierTrade> tblSupplierTrades
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblSupplierTrade>("SoldarixModel.tblTradetblSupplierTrade", "tblSupplierTrade");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblSupplierTrade>("SoldarixModel.tblTradetblSupplierTrade", "tblSupplierTrade", value);
                }
            }
        }

        #endregion
    }
}
