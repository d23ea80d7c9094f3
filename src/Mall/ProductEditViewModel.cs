/*
 * Serves as the binding source for the product edit dialog. It holds the product being edited, the
 * lookup lists for its drop-downs, and the two picture collections. The lists are plain properties
 * that the dialog fills before binding. The picture collections are ObservableCollections created
 * once and then added to or removed from in place, so the view follows changes without new
 * instances being assigned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace RalbeDex._0.Mall
{
    public class ProductEditViewModel : INotifyPropertyChanged
    {
        public Model.M_Productions Production { get; set; }

        public List<Model.M_ProductType> ProductionTypes { get; set; }
        public int ProductionTypeID { get; set; }

        public List<Model.S_dictionary> SizeType { get; set; }
        public List<Model.S_dictionary> UnitType { get; internal set; }
        public List<Model.S_dictionary> PackType { get; internal set; }
        public List<Model.S_dictionary> IsValid { get; set; }

        /// <summary>
        /// Created here so TitleImages is never null when the dialog adds pictures to it.
        /// </summary>
        private ObservableCollection<Model.M_ProductionImages> _titleImage = new ObservableCollection<Model.M_ProductionImages>();

        public ObservableCollection<Model.M_ProductionImages> TitleImages
        {
            set
            {
                _titleImage = value;
            }
            get
            {
                return _titleImage;
            }
        }
        /// <summary>
        /// Also created up front, which lets LoadImages and AddImage add items without checking for
        /// null.
        /// </summary>
        public ObservableCollection<Model.M_ProductionImages> ContentImages { get; internal set; }
            = new ObservableCollection<Model.M_ProductionImages>();
        #region 事件通知

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property when a handler is attached. The setters in
        /// this class do not call it, so bound views read these properties when the DataContext is
        /// set.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
