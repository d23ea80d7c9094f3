/*
 * Drives a dialog that creates or edits one product, along with its banner and its two lists of
 * pictures. The constructor loads the product record. The Loaded handler fills the lookup lists
 * and the picture lists of a shared ProductEditViewModel, then binds that model to the window.
 * Saving inserts or updates the product according to whether its ID is 0. Every picture upload
 * goes through the remote upload endpoint before anything is stored. Pictures can only be added
 * once the product has a database ID, because each picture row refers to that ID.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace RalbeDex._0.Mall
{
    /// <summary>
    /// FrmProductEdit.xaml 的交互逻辑
    /// </summary>
    public partial class FrmProductEdit : Window
    {
        /// <summary>
        /// Holds the product, the lookup lists and the picture collections the window binds to, and
        /// it becomes the DataContext once loading ends.
        /// </summary>
        private ProductEditViewModel model = new ProductEditViewModel();
        private Dal.M_Productions dal = new Dal.M_Productions();
        public FrmProductEdit(int? modelid)
        {
            // The product is fetched before InitializeComponent, so model.Production is already
            // set when any XAML is created. The caller passes null for a new product and an ID for
            // an existing one.
            model.Production = dal.GetProductById(modelid);
            InitializeComponent();
            this.Loaded += FrmProductEdit_Loaded;
        }

        private void FrmProductEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // The lookup lists are plain properties that raise no change event, so they are all
            // filled before DataContext is assigned on the last line; the bindings then read them
            // already populated.
            model.ProductionTypes = Dal.M_ProductType.GetVaildType();
            model.SizeType = Dal.S_dictionary.GetType("SizeType");
            model.UnitType = Dal.S_dictionary.GetType("UnitType");
            model.PackType = Dal.S_dictionary.GetType("PackType");
            model.IsValid = Dal.S_dictionary.GetType("IsValid");
            LoadImages();
            this.DataContext = this.model;
        }

        private void LoadImages()
        {
            // An unsaved product (ID 0) has no stored pictures, so no query is made for it.
            if (model.Production.ID != 0)
            {
                // The type key "1" fills the title pictures and "2" fills the content pictures,
                // matching the ImageType values 1 and 2 used when pictures are added or deleted.
                var titleImages = Dal.M_ProductionImages.GetProductionImages("1", model.Production.ID);
                titleImages.ForEach(x => model.TitleImages.Add(x));

                var contentImages = Dal.M_ProductionImages.GetProductionImages("2", model.Production.ID);
                contentImages.ForEach(x => model.ContentImages.Add(x));
            }
        }
        #region 事件

        private void btnSave_Clicked(object sender, RoutedEventArgs e)
        {
            if (model.Production.ID == 0)
            {
                // Add returns the new row's ID, and it is written back into the model. A second
                // Save then takes the Update branch, and AddImage stops refusing to run.
                model.Production.ID = dal.Add(model.Production);
            }
            else
            {
                dal.Update(model.Production);
            }

            MessageBox.Show("保存成功");

        }

        private void btnQuit_Clicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it.
            this.DialogResult = false;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Model.S_dictionary item = (sender as ComboBox).SelectedItem as Model.S_dictionary;
            // A dictionary entry whose Fid is 1 turns off the size field and clears it, so no size
            // text is left over for that type.
            if (item.Fid == 1)
            {
                tbxSize.IsEnabled = false;
                tbxSize.Text = "";
            }
            else
                tbxSize.IsEnabled = true;
        }

      
        private void BannerImage_Clicked(object sender, MouseButtonEventArgs e)
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "图像文件|*.jpg;*.png;*.jpeg;*.bmp;",
                RestoreDirectory = true
            };
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string url = System.Configuration.ConfigurationManager.AppSettings["WebApiUrl"] + "/Images/UploadProductionPics";
                string postUrl = CommonLib.WebApiHelper.UploadFilesToRemoteUrl(url, openFileDialog.FileName, null);
                // An empty result is a failed upload: the banner and its preview stay as they were.
                if (string.IsNullOrEmpty(postUrl))
                {
                    MessageBox.Show("上传失败");
                    return;
                }
                // The preview shows the local file once the upload has succeeded.
                imgBanner.Source = new BitmapImage(new Uri(openFileDialog.FileName));
                // The server path is stored as returned. Picture rows instead drop the leading '/'
                // from their path.
                model.Production.Banner = postUrl;
            }
        }

        private void btnImageDelete_Clicked(object sender, RoutedEventArgs e)
        {
            Model.M_ProductionImages image = (sender as Button).DataContext as Model.M_ProductionImages;
            // The row is deleted from the database first. The ImageType then picks which bound
            // collection to remove the item from, and because that is an ObservableCollection the
            // list on screen updates at once.
            Dal.M_ProductionImages.Delete(image.ID);
            if (image.ImageType == 1)
            {
                model.TitleImages.Remove(image);

            }
            else
            {
                model.ContentImages.Remove(image);
            }
        }

        private void btnAddTitleImage_Clicked(object sender, RoutedEventArgs e)
        {
            AddImage(1);
        }

        private void btnAddContentImage_Clicked(object sender, RoutedEventArgs e)
        {
            AddImage(2);
        }

        private void AddImage(int imageType)
        {
            // A new product is refused here because each picture row needs ProductionID, which
            // exists only after Save.
            if (model.Production.ID == 0)
            {
                MessageBox.Show("请先保存商品信息");
                return;
            }
            var openFileDialog = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "图像文件|*.jpg;*.png;*.jpeg;*.bmp;",
                RestoreDirectory = true
            };
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string url = System.Configuration.ConfigurationManager.AppSettings["WebApiUrl"] + "/Images/UploadProductionPics";
                string postUrl = CommonLib.WebApiHelper.UploadFilesToRemoteUrl(url, openFileDialog.FileName, null);

                // If the upload fails, nothing is written and no message is shown.
                if (!string.IsNullOrEmpty(postUrl))
                {
                    Model.M_ProductionImages image = new Model.M_ProductionImages()
                    {
                        ProductionID = model.Production.ID,
                        ImageType = imageType,
                        ImageUrl = postUrl.TrimStart('/')
                    };
                    // The ID returned by the insert is stored on the item so that a later delete
                    // through btnImageDelete_Clicked can address this row.
                    int id = Dal.M_ProductionImages.Add(image);
                    image.ID = id;
                    if (imageType == 1)
                    {
                        model.TitleImages.Add(image);
                    }
                    else
                    {
                        model.ContentImages.Add(image);
                    }
                }
            }
        }
        #endregion
    }
}
