/*
 * Maps the lookup of journey types onto an Entity Framework EntityObject with the same three
 * columns as tblFuelType: an integer key, an optional name and a required integer sort. Each
 * setter calls ReportPropertyChanging, stores the value through StructuralObject.SetValidValue,
 * then calls ReportPropertyChanged. The pair lets the change tracker record the old value and mark
 * the property modified, and leaving either out would leave the change unsaved.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data.Objects.DataClasses;

namespace TelviVia
{
    /// <summary>
    /// Lookup of journey methods for BREEAM templates.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "SoldarixModel", Name = "tblJourneyType")]
    public class tblJourneyType : EntityObject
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
                // id is the entity key, so it is set before the entity is attached, because EF
                // refuses key changes on a tracked entity.
                ReportPropertyChanged("id");
            }
        }
        private int _id;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public string name
        {
            get { return _name; }
            set
            {
                ReportPropertyChanging("name");
                _name = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("name");
            }
        }
        private string _name;

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public int sort
        {
            get { return _sort; }
            set
            {
                ReportPropertyChanging("sort");
                _sort = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("sort");
            }
        }
        private int _sort;

        #endregion
    }
}
