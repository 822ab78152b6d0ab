/*
 * Maps the tblPPE lookup entity of SoldarixModel: an integer key and a required item name. It also
 * exposes two collections, reached through the RelationshipManager, of the tblUserPPE and
 * tblLocationPPE entities linked to each item. Scalar setters wrap each write in change
 * notifications for the ObjectContext tracker.
 */
namespace TelviVia
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="SoldarixModel", Name="tblPPE")]
    public class tblPPE : EntityObject
    {
        private int _ppe_id;
        private string _ppe_item;

        public static tblPPE CreatetblPPE(int ppe_id, string ppe_item)
        {
            return new tblPPE { ppe_id = ppe_id, ppe_item = ppe_item };
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public int ppe_id
        {
            get
            {
                return this._ppe_id;
            }
            set
            {
                // Key guard: reassigning the same ppe_id sends no notification, which avoids the
                // tracker's rejection of key changes on attached entities.
                if (this._ppe_id != value)
                {
                    this.ReportPropertyChanging("ppe_id");
                    this._ppe_id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("ppe_id");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public string ppe_item
        {
            get
            {
                return this._ppe_item;
            }
            set
            {
                this.ReportPropertyChanging("ppe_item");
                // Null is refused with a ConstraintException, so CreatetblPPE(1, null) throws; an
                // empty name is accepted.
                this._ppe_item = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("ppe_item");
            }
        }

        /// <summary>
        /// Both collection setters skip null and pass any other value to
        /// InitializeRelatedCollection, so data-contract deserialization can rebuild them.
        /// XmlIgnore and SoapIgnore keep XML and SOAP output from following these collections.
        /// </summary>
        [DataMember, XmlIgnore, EdmRelationshipNavigationProperty("SoldarixModel", "tblPPEtblUserPPE", "tblUserPPE"), SoapIgnore]
        public EntityCollection<tblUserPPE> tblUserPPEs
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblUserPPE>("SoldarixModel.tblPPEtblUserPPE", "tblUserPPE");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblUserPPE>("SoldarixModel.tblPPEtblUserPPE", "tblUserPPE", value);
                }
            }
        }

        [DataMember, XmlIgnore, EdmRelationshipNavigationProperty("SoldarixModel", "tblPPEtblLocationPPE", "tblLocationPPE"), SoapIgnore]
        public EntityCollection<tblLocationPPE> tblLocationPPEs
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblLocationPPE>("SoldarixModel.tblPPEtblLocationPPE", "tblLocationPPE");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblLocationPPE>("SoldarixModel.tblPPEtblLocationPPE", "tblLocationPPE", value);
                }
            }
        }
    }
}
