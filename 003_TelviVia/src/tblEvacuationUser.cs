/*
 * Maps one row linking a user to an evacuation onto an Entity Framework EntityObject: its own Guid
 * key plus two Guid columns, evacuation_id and user_guid. Nothing here loads the related
 * evacuation or user. The links are plain values that callers match against tblEvacuation.id and a
 * user's Guid. Each setter reports the change before and after storing it, so the object's change
 * tracking sees it.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// A user accounted for in an evacuation.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblEvacuationUser")]
    public class tblEvacuationUser : EntityObject
    {
        #region Primitive Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public Guid id
        {
            get { return _id; }
            set
            {
                ReportPropertyChanging("id");
                _id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("id");
            }
        }
        private Guid _id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public Guid evacuation_id
        {
            get { return _evacuation_id; }
            set
            {
                ReportPropertyChanging("evacuation_id");
                // evacuation_id is non-nullable and a Guid like tblEvacuation.id, so every row
                // names one evacuation.
                _evacuation_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("evacuation_id");
            }
        }
        private Guid _evacuation_id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public Guid user_guid
        {
            get { return _user_guid; }
            set
            {
                ReportPropertyChanging("user_guid");
                _user_guid = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("user_guid");
            }
        }
        private Guid _user_guid;

        #endregion
    }
}
