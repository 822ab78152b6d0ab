/*
 * Maps one evacuation record onto an Entity Framework EntityObject, keyed by a Guid and pointing
 * at its type through the integer evacuation_type_id. The class carries only scalar columns, so
 * nothing here loads the matching tblEvacuationType. A caller compares evacuation_type_id with
 * that type's id itself.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// An evacuation, of a type from tblEvacuationTypes.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblEvacuation")]
    public class tblEvacuation : EntityObject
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
                // As the entity key, id is assigned before the entity is attached, because EF
                // refuses a change to a key property of an entity it tracks.
                _id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("id");
            }
        }
        private Guid _id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int evacuation_type_id
        {
            get { return _evacuation_type_id; }
            set
            {
                ReportPropertyChanging("evacuation_type_id");
                _evacuation_type_id = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("evacuation_type_id");
            }
        }
        private int _evacuation_type_id;

        #endregion
    }
}
