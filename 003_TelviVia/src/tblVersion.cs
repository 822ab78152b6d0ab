/*
 * Entity Framework entity for a tblVersion row with an Int32 key, an optional double named no and
 * an optional date, and no navigation properties. Setters pass each value through a partial
 * Changing hook, the change-tracker reports around the field write, and a partial Changed hook.
 */
namespace TelviVia
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="SoldarixModel", Name="tblVersion")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class tblVersion : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new tblVersion object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static tblVersion CreatetblVersion(global::System.Int32 id)
        {
            // The factory sets only the key; no and version_date start as null.
            tblVersion tblVersion = new tblVersion();
            tblVersion.id = id;
            return tblVersion;
        }
        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int32 id
        {
            get
            {
                return this._id;
            }
            set
            {
                // Assigning the current id does nothing. A new id on an attached entity that is
                // not newly added fails in ReportPropertyChanging.
                if (this._id != value)
                {
                    this.OnidChanging(value);
                    this.ReportPropertyChanging("id");
                    this._id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                    this.OnidChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for the key; direct writes bypass the change tracker.
        /// </summary>
        private global::System.Int32 _id;
        partial void OnidChanging(global::System.Int32 value);
        partial void OnidChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Double> no
        {
            get
            {
                return this._no;
            }
            set
            {
                // Null is a valid value here, and any comparison against a null no yields false.
                this.OnnoChanging(value);
                this.ReportPropertyChanging("no");
                // The value is a double, so an input written 1.10 is held as 1.1, cannot be told
                // apart from it, and sorts below 1.2.
                this._no = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("no");
                this.OnnoChanged();
            }
        }
        private Nullable<global::System.Double> _no;
        partial void OnnoChanging(Nullable<global::System.Double> value);
        partial void OnnoChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> version_date
        {
            get
            {
                return this._version_date;
            }
            set
            {
                this.Onversion_dateChanging(value);
                this.ReportPropertyChanging("version_date");
                // SetValidValue returns a Nullable<DateTime> unchanged, so any date,
                // DateTime.MinValue included, passes this setter unchecked.
                this._version_date = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("version_date");
                this.Onversion_dateChanged();
            }
        }
        /// <summary>
        /// Holds whatever DateTimeKind the caller supplied, because the setter does not convert to
        /// local or UTC time.
        /// </summary>
        private Nullable<global::System.DateTime> _version_date;
        partial void Onversion_dateChanging(Nullable<global::System.DateTime> value);
        partial void Onversion_dateChanged();
        #endregion
    }
}
