/*
 * Describes a reader device of SoldarixModel as an Entity Framework entity: a Guid key, the
 * location it belongs to, optional network and device settings, and three role flags. It has no
 * navigation properties, so location_id is a bare integer and this class neither loads nor checks
 * the location it names. Every setter reports the change to the ObjectContext before and after
 * writing its field. Only the key setter skips the notification when the value is unchanged.
 */
namespace TelviVia
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;

    [Serializable, DataContract(IsReference=true), EdmEntityType(NamespaceName="SoldarixModel", Name="tblReader")]
    public class tblReader : EntityObject
    {
        private Guid _id;
        private int _location_id;
        private string _name;
        /// <summary>
        /// Kept as an unparsed string; nothing here checks its format.
        /// </summary>
        private string _IPAddress;
        private int? _MachineID;
        private int? _Port;
        /// <summary>
        /// Nullable ints store whatever int? they are given, so null means the column is empty
        /// rather than zero.
        /// </summary>
        private int? _FingerPosition;
        private int? _Password;
        private bool _IsEnroller;
        private bool _IsEntry;
        private bool _IsExit;

        /// <summary>
        /// Takes only the non-nullable members; name, IPAddress, MachineID, Port, FingerPosition
        /// and Password start null. Example: CreatetblReader(g, 5, false, true, false) gives a
        /// reader at location 5 that is only IsEntry and has no address.
        /// </summary>
        public static tblReader CreatetblReader(Guid id, int location_id, bool isEnroller, bool isEntry, bool isExit)
        {
            return new tblReader { id = id, location_id = location_id, IsEnroller = isEnroller, IsEntry = isEntry, IsExit = isExit };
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
                // The equality check lets an unchanged key be reassigned without reporting a key
                // change, which the tracker rejects for attached entities.
                if (this._id != value)
                {
                    this.ReportPropertyChanging("id");
                    this._id = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        public int location_id
        {
            get
            {
                return this._location_id;
            }
            set
            {
                this.ReportPropertyChanging("location_id");
                this._location_id = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("location_id");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this.ReportPropertyChanging("name");
                // Passing true lets SetValidValue accept null, which matches IsNullable=true; the
                // required strings in tblQualificationType pass false instead.
                this._name = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("name");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public string IPAddress
        {
            get
            {
                return this._IPAddress;
            }
            set
            {
                this.ReportPropertyChanging("IPAddress");
                this._IPAddress = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("IPAddress");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true), DataMember]
        public int? MachineID
        {
            get
            {
                return this._MachineID;
            }
            set
            {
                this.ReportPropertyChanging("MachineID");
                // The int? overload passes null and any integer through unchanged. No range is
                // checked, so a negative value is stored as given.
                this._MachineID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("MachineID");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public int? Port
        {
            get
            {
                return this._Port;
            }
            set
            {
                this.ReportPropertyChanging("Port");
                this._Port = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Port");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public int? FingerPosition
        {
            get
            {
                return this._FingerPosition;
            }
            set
            {
                this.ReportPropertyChanging("FingerPosition");
                this._FingerPosition = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("FingerPosition");
            }
        }

        [DataMember, EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public int? Password
        {
            get
            {
                return this._Password;
            }
            set
            {
                this.ReportPropertyChanging("Password");
                this._Password = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Password");
            }
        }

        /// <summary>
        /// The three role flags are independent booleans. Nothing here stops a reader from being
        /// both IsEntry and IsExit, or from being none of the three.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false), DataMember]
        public bool IsEnroller
        {
            get
            {
                return this._IsEnroller;
            }
            set
            {
                this.ReportPropertyChanging("IsEnroller");
                this._IsEnroller = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsEnroller");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false), DataMember]
        public bool IsEntry
        {
            get
            {
                return this._IsEntry;
            }
            set
            {
                this.ReportPropertyChanging("IsEntry");
                this._IsEntry = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsEntry");
            }
        }

        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false), DataMember]
        public bool IsExit
        {
            get
            {
                return this._IsExit;
            }
            set
            {
                this.ReportPropertyChanging("IsExit");
                this._IsExit = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("IsExit");
            }
        }
    }
}
