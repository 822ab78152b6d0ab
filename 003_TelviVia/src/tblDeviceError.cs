/*
 * Maps one device error record of the SoldarixModel conceptual model onto an Entity Framework
 * EntityObject, holding an integer key, the reporting device's id and an optional error text.
 * Every setter calls ReportPropertyChanging before it stores the value and ReportPropertyChanged
 * after it. This lets change tracking keep the old value before it is replaced, so that a later
 * save writes the new one.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// An error reported by a device.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblDeviceError")]
    public class tblDeviceError : EntityObject
    {
        #region Primitive Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public int id
        {
            get { return _id; }
            set
            {
                ReportPropertyChanging("id");
                _id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("id");
            }
        }
        private int _id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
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

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string error
        {
            get { return _error; }
            set
            {
                ReportPropertyChanging("error");
                // The true argument allows null, as IsNullable on the attribute does. A string
                // property marked non-nullable would reject null here, when it is set, rather than
                // at save time.
                _error = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("error");
            }
        }
        private string _error;

        #endregion
    }
}
