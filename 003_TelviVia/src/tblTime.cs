/*
 * Represents one tblTime row from SoldarixModel as a change-tracked Entity Framework object. The
 * row holds the user, supplier and location it belongs to, a login date and coordinates, an
 * optional logoff date, logoff coordinates and two optional signature byte arrays. The factory
 * fills the required columns through the public setters. Each setter wraps its field write in
 * ReportPropertyChanging and ReportPropertyChanged so the object context records the edit. The
 * tblUser navigation property and tblUser.tblTimes name the same association,
 * SoldarixModel.tblUsertblTime, and the RelationshipManager keeps the two ends in step.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// IsReference = true makes DataContract serialization write each object once and refer back to
    /// it. That lets a graph holding both tblUser.tblTimes and tblTime.tblUser serialize without
    /// looping. EdmEntityType ties this class to the tblTime type in the SoldarixModel namespace,
    /// so both names must match the model.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblTime")]
    public class tblTime : EntityObject
    {
        #region Factory Method

        /// <summary>
        /// Takes exactly the properties marked IsNullable = false and assigns each through its
        /// setter, so change notifications fire as they would for a later edit. user_type_id,
        /// visit_type_id, device_id, logoff_date and both signatures are left null. The logoff
        /// coordinates are required decimals even though logoff_date is optional, so a record
        /// created before any logoff still needs values for them.
        /// </summary>
        public static tblTime CreatetblTime(System.Guid time_guid, int location_id, System.Guid supplier_guid, System.Guid user_guid, int dow_id, System.DateTime login_date, decimal login_gps_longitude, decimal login_gps_latitude, decimal logoff_gps_longitude, decimal logoff_gps_latitude)
        {
            tblTime tblTime = new tblTime();
            tblTime.time_guid = time_guid;
            tblTime.location_id = location_id;
            tblTime.supplier_guid = supplier_guid;
            tblTime.user_guid = user_guid;
            tblTime.dow_id = dow_id;
            tblTime.login_date = login_date;
            tblTime.login_gps_longitude = login_gps_longitude;
            tblTime.login_gps_latitude = login_gps_latitude;
            tblTime.logoff_gps_longitude = logoff_gps_longitude;
            tblTime.logoff_gps_latitude = logoff_gps_latitude;
            return tblTime;
        }

        #endregion

        #region Primitive Properties

        /// <summary>
        /// time_guid is the entity key. Its setter compares first, so assigning the GUID it already
        /// holds raises no notifications. The other scalar setters in this class have no such check
        /// and report every assignment, including one of an unchanged value.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public System.Guid time_guid
        {
            get { return _time_guid; }
            set
            {
                if (_time_guid != value)
                {
                    // Changing must come before the write and Changed after it. The tracker can
                    // capture the original value during Changing, and listeners to Changed then
                    // see the new one.
                    ReportPropertyChanging("time_guid");
                    _time_guid = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("time_guid");
                }
            }
        }
        private System.Guid _time_guid;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int location_id
        {
            get { return _location_id; }
            set
            {
                ReportPropertyChanging("location_id");
                _location_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("location_id");
            }
        }
        private int _location_id;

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

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public System.Guid user_guid
        {
            get { return _user_guid; }
            set
            {
                ReportPropertyChanging("user_guid");
                _user_guid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("user_guid");
            }
        }
        private System.Guid _user_guid;

        /// <summary>
        /// Nullable here, so a record can carry no user type. tblUser.user_type_id is a required
        /// int, and nothing in this class makes the two values agree.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<int> user_type_id
        {
            get { return _user_type_id; }
            set
            {
                ReportPropertyChanging("user_type_id");
                _user_type_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("user_type_id");
            }
        }
        private Nullable<int> _user_type_id;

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

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<int> device_id
        {
            get { return _device_id; }
            set
            {
                ReportPropertyChanging("device_id");
                _device_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("device_id");
            }
        }
        private Nullable<int> _device_id;

        /// <summary>
        /// Required int with no range check. The factory sets it, and any int value is stored.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int dow_id
        {
            get { return _dow_id; }
            set
            {
                ReportPropertyChanging("dow_id");
                _dow_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dow_id");
            }
        }
        private int _dow_id;

        /// <summary>
        /// Required and set by the factory, while logoff_date stays null until assigned, so a
        /// record can hold the login side alone.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public System.DateTime login_date
        {
            get { return _login_date; }
            set
            {
                ReportPropertyChanging("login_date");
                _login_date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("login_date");
            }
        }
        private System.DateTime _login_date;

        /// <summary>
        /// The coordinates are decimals with no range check in the setter, so a longitude of 200 is
        /// stored as given.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public decimal login_gps_longitude
        {
            get { return _login_gps_longitude; }
            set
            {
                ReportPropertyChanging("login_gps_longitude");
                _login_gps_longitude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("login_gps_longitude");
            }
        }
        private decimal _login_gps_longitude;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public decimal login_gps_latitude
        {
            get { return _login_gps_latitude; }
            set
            {
                ReportPropertyChanging("login_gps_latitude");
                _login_gps_latitude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("login_gps_latitude");
            }
        }
        private decimal _login_gps_latitude;

        /// <summary>
        /// Optional byte array: passing true to SetValidValue lets null through, where false would
        /// make the call throw. The getter goes through StructuralObject.GetValidValue rather than
        /// returning the field directly.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public byte[] login_signature
        {
            get { return StructuralObject.GetValidValue(_login_signature); }
            set
            {
                ReportPropertyChanging("login_signature");
                _login_signature = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("login_signature");
            }
        }
        private byte[] _login_signature;

        /// <summary>
        /// Optional and not a factory parameter, so it stays null until a caller sets it.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<System.DateTime> logoff_date
        {
            get { return _logoff_date; }
            set
            {
                ReportPropertyChanging("logoff_date");
                _logoff_date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("logoff_date");
            }
        }
        private Nullable<System.DateTime> _logoff_date;

        /// <summary>
        /// Required like the login coordinates, so it holds a value even while logoff_date is null.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public decimal logoff_gps_longitude
        {
            get { return _logoff_gps_longitude; }
            set
            {
                ReportPropertyChanging("logoff_gps_longitude");
                _logoff_gps_longitude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("logoff_gps_longitude");
            }
        }
        private decimal _logoff_gps_longitude;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public decimal logoff_gps_latitude
        {
            get { return _logoff_gps_latitude; }
            set
            {
                ReportPropertyChanging("logoff_gps_latitude");
                _logoff_gps_latitude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("logoff_gps_latitude");
            }
        }
        private decimal _logoff_gps_latitude;

        /// <summary>
        /// Nullable like login_signature, with the same SetValidValue and GetValidValue handling.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public byte[] logoff_signature
        {
            get { return StructuralObject.GetValidValue(_logoff_signature); }
            set
            {
                ReportPropertyChanging("logoff_signature");
                _logoff_signature = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("logoff_signature");
            }
        }
        private byte[] _logoff_signature;

        #endregion

        #region Navigation Properties

        /// <summary>
        /// XmlIgnore and SoapIgnore keep the related user out of XML and SOAP output, while
        /// DataMember still includes it in DataContract output. The getter finds the reference end
        /// by the qualified association name and the role tblUser. These strings must match the
        /// attribute and the tblTime role used by tblUser.tblTimes, and a mismatch only shows at
        /// run time. Value is null when no user is attached or loaded.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("SoldarixModel", "tblUsertblTime", "tblUser")]
        public tblUser tblUser
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblTime", "tblUser").Value;
            }
            // Assigning Value, null included, changes the relationship itself, and the
            // RelationshipManager updates the matching tblUser.tblTimes collection.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblTime", "tblUser").Value = value;
            }
        }

        /// <summary>
        /// Exposes the underlying EntityReference so callers can load or inspect the relationship.
        /// Browsable(false) hides it from designer property grids.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public EntityReference<tblUser> tblUserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<tblUser>("SoldarixModel.tblUsertblTime", "tblUser");
            }
            set
            {
                // Null is ignored, so assigning null here leaves the current reference in place.
                // Setting tblUser to null is what clears the relationship.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<tblUser>("SoldarixModel.tblUsertblTime", "tblUser", value);
                }
            }
        }
        #endregion
    }
}
