/*
 * Maps the device row as an Entity Framework EntityObject. Its scalar setters report each change
 * before and after storing the value, so the context tracks edits. The tblPCs collection reaches
 * the related tblPC rows through the RelationshipManager by association name. Supplier reads
 * client_id from the first row of this table to decide which client a new supplier belongs to.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// This PC as registered centrally: its unique id, client, and the last sync and software version stamped by Sync.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblDevice")]
    public class tblDevice : EntityObject
    {
        #region Primitive Properties

        /// <summary>
        /// The entity key.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int device_id
        {
            get { return _device_id; }
            set
            {
                ReportPropertyChanging("device_id");
                _device_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("device_id");
            }
        }
        private int _device_id;

        /// <summary>
        /// Cannot be null. The Supplier window copies it from the first device row into each new
        /// supplier.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int client_id
        {
            get { return _client_id; }
            set
            {
                ReportPropertyChanging("client_id");
                _client_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("client_id");
            }
        }
        private int _client_id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public string deviceuniqueid
        {
            get { return _deviceuniqueid; }
            set
            {
                ReportPropertyChanging("deviceuniqueid");
                // The false argument makes SetValidValue reject null, so this value has to be set
                // before the object is assigned or saved.
                _deviceuniqueid = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("deviceuniqueid");
            }
        }
        private string _deviceuniqueid;

        /// <summary>
        /// Optional, so it stays null until something sets it.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<DateTime> lastsync_date
        {
            get { return _lastsync_date; }
            set
            {
                ReportPropertyChanging("lastsync_date");
                _lastsync_date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("lastsync_date");
            }
        }
        private Nullable<DateTime> _lastsync_date;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string software_version
        {
            get { return _software_version; }
            set
            {
                ReportPropertyChanging("software_version");
                // Unlike deviceuniqueid, the true argument lets this string be null.
                _software_version = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("software_version");
            }
        }
        private string _software_version;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<DateTime> software_installed_date
        {
            get { return _software_installed_date; }
            set
            {
                ReportPropertyChanging("software_installed_date");
                _software_installed_date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("software_installed_date");
            }
        }
        private Nullable<DateTime> _software_installed_date;

        #endregion

        #region Navigation Properties

        /// <summary>
        /// A one-to-many navigation to the related tblPC rows, kept out of XML and SOAP
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblDevicetblPC", "tblPC")]
        public EntityCollection<tblPC> tblPCs
        {
            // Returns the EntityCollection the RelationshipManager keeps for this association, so
            // adding to it or removing from it changes the relationship.
            get { return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<tblPC>("SoldarixModel.tblDevicetblPC", "tblPC"); }
            set
            {
                // A null collection is ignored. Otherwise the given collection is attached through
                // InitializeRelatedCollection.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<tblPC>("SoldarixModel.tblDevicetblPC", "tblPC", value);
                }
            }
        }

        #endregion
    }
}
