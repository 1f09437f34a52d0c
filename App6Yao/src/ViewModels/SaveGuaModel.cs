/*
 * Backs a form, shown in a popup, that fills a ReqEntity for a divination request and saves it.
 * The constructor sets the sex to the male label, picks the button text from IsAsk, builds the
 * twelve zodiac pairs and the fixed category list, and preselects a zodiac entry. Choosing a
 * category refills the subcategory list from hard-coded tables. SaveNetCommand runs SaveGua, which
 * validates the form, converts it to request codes, saves it through the business service and
 * spends a credit. It then passes the outcome to SaveCompleted subscribers unless validation
 * failed.
 */
using Entity;
using Entity.ApiResult;
using System.Collections.ObjectModel;
using App6Yao.Resources.Strings;
using Newtonsoft.Json;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace App6Yao.ViewModels
{
    public class SaveGuaModel : BaseViewModel
    {
        private bool _isBusy;
        /// <summary>
        /// Each pair holds the animal name as Key and its position as a string Value, for example
        /// ("龙", "4").
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> _items;
        private KeyValuePair<string, string> _selectedItem;
        private readonly Popup _popup;
        /// <summary>
        /// Set by the constructor for this instance; it chooses the button label and whether an ask
        /// with no credit returns "need_pay".
        /// </summary>
        bool isask = false;
        ReqEntity reqEntity;
        string butName;
        /// <summary>
        /// Raises a change only when the value differs. SaveGua sets it true after validation and
        /// false on every exit after that point.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnPropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// Filled once in the constructor; positions in this collection are the numbers that
        /// shuxiang is read as.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> ShuXiangItems
        {
            get => _items;
            set
            {
                if (_items != value)
                {
                    _items = value;
                    OnPropertyChanged(nameof(ShuXiangItems));
                }
            }
        }

        public KeyValuePair<string, string> SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Compares both Key and Value, so assigning an equal pair raises no change. Before
                // the first assignment the field is the default pair, with null Key and Value.
                if (_selectedItem.Key != value.Key || _selectedItem.Value != value.Value)
                {
                    _selectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }
        // 命令属性
        public System.Windows.Input.ICommand SaveNetCommand { get; }

        // 添加事件
        public event Action<string> SaveCompleted;


        // 定义要改变的属性
        private string _selectedRadioButton = AppResources.成败 ;


        public SaveGuaModel(ReqEntity req, bool IsAsk, Popup popup)
        {
                _popup = popup;
             isask = IsAsk;
            // Overwrites any sex already on the request with the male label each time the form is
            // built; SaveGua later turns that label into the code "1".
            req.rdoSex = AppResources.男 ;
            RequestEntity = req;
            // With IsAsk the button reads 下一步, otherwise 保存, and the text stays fixed for the life
            // of the form.
            ButName = IsAsk ? AppResources.下一步  : AppResources.保存 ;

            // 初始化方法
            var dictionary = new Dictionary<string, string>
            {
                { "鼠", "0" }, { "牛", "1" }, { "虎", "2" }, { "兔", "3" },
                { "龙", "4" }, { "蛇", "5" }, { "马", "6" }, { "羊", "7" },
                { "猴", "8" }, { "鸡", "9" }, { "狗", "10" }, { "猪", "11" }
            };

            ShuXiangItems = new ObservableCollection<KeyValuePair<string, string>>(dictionary);
            // 设置默认选中项
            SelectedItem = ShuXiangItems.FirstOrDefault();

            // 如果需要默认选中特定项，可以这样设置：
            if (!string.IsNullOrEmpty(RequestEntity.shuxiang))
            {
                try
                {
                    // shuxiang is read as a position in ShuXiangItems. A non-integer value, or one
                    // outside 0 to 11 such as "12", leaves the first pair selected.
                    if (int.TryParse(RequestEntity.shuxiang, out int index))
                    {
                        if (index >= 0 && index < ShuXiangItems.Count)  // 避免索引越界异常
                        {
                            SelectedItem = ShuXiangItems[index];

                        }
                    }
                }
                catch (Exception ex)
                {
                    // 如果转换失败或索引越界，保持默认选中项
                }
            }

            // Outcome "1" means a validation alert was already shown, so subscribers hear nothing.
            // Every other outcome reaches SaveCompleted, including the empty string for a failed
            // or skipped save.
            SaveNetCommand = new Command(async () =>
            {
                try
                {
                    string outcome = await SaveGua();
                    if (outcome == "1")
                    {
                        return;
                    }
                    // 方法1：使用事件传递结果（推荐用于复杂场景）
                    SaveCompleted?.Invoke(outcome);
                }
                catch (Exception ex)
                {
                }
            });
            try
            {
                // Runs before any category is chosen. It must create SecondLevelItems, because the
                // SelectedFirstLevelItem setter calls Clear on it and a null collection would
                // throw.
                LoadFirstLevelItems();
            }
            catch (Exception ex)
            {
            }
        }

        public static event App.GuaListRefreshHandler GuaListRefresh;

        /// <summary>
        /// Returns "1" after a validation alert, and "Not_pay:{eid}" or "need_pay:{eid}" after a
        /// saved record. It returns "" when no UserName preference exists, when the save returns
        /// null or a non-positive status, or when an exception is caught.
        /// </summary>
        private async Task<string> SaveGua()
        {
            try
            {
                if (string.IsNullOrEmpty(RequestEntity.txtName))
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.TipsText, AppResources.把您大名写上 , AppResources.OKText);
                    return "1";
                };
                if (string.IsNullOrEmpty(RequestEntity.rdoSex))
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.TipsText, AppResources.请选择性别 , AppResources.OKText);
                    return "1";
                }
                // Ages of 10 and below are refused, so 10 shows the alert and 11 passes. The
                // checks run in order and stop at the first failure, before IsBusy is set.
                if (RequestEntity.txtNL <= 10)
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.TipsText, AppResources.你的年龄不适合占卦 , AppResources.OKText);
                    return "1";
                }
                if (string.IsNullOrEmpty(RequestEntity.inpzs))
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.TipsText, AppResources.把要占的事写上 , AppResources.OKText);
                    return "1";
                }
                if (SelectedFirstLevelItem == null)
                {
                    await App.Current.MainPage.DisplayAlert(AppResources.TipsText, AppResources.要选占卜范围, AppResources.OKText);
                    return "1";
                }
                IsBusy = true;
                // This overwrites the display label with a code. After a failed save the field
                // holds "1" or "0", and a retry keeps a "1" as male.
                RequestEntity.rdoSex = RequestEntity.rdoSex == AppResources.男 || RequestEntity.rdoSex == "1" ? "1" : "0";
                // The category is required above, but the subcategory is optional. When no
                // subcategory is chosen, whyarea1 and whyareaName1 keep whatever the request
                // already held.
                RequestEntity.whyarea = SelectedFirstLevelItem.id;
                RequestEntity.whyareaName = SelectedFirstLevelItem.TypeName;
                if (SelectedSecondLevelItem != null)
                {
                    RequestEntity.whyarea1 = SelectedSecondLevelItem.id;
                    RequestEntity.whyareaName1 = SelectedSecondLevelItem?.TypeName;
                }
                RequestEntity.Zguanzhu = SelectedRadioButton;
                RequestEntity.IsShowConclusion = 1;
                // Stores the Key, the animal name such as "龙", not the position string in Value.
                RequestEntity.shuxiang = SelectedItem.Key;
                // Without a saved UserName preference no call is made, and the method falls
                // through to return an empty string.
                if (Microsoft.Maui.Storage.Preferences.Default.ContainsKey("UserName"))
                {
                    var saved = await App.businessService.SaveGua(RequestEntity);
                    if (saved != null)
                    {
                        // Status is parsed as the new record id. A non-numeric value throws
                        // FormatException, which the catch below reports, and the result is "".
                        int eid = int.Parse( saved.Status );
                        if (eid > 0)
                        {
                            // App.OnNumChanged runs as soon as a positive id comes back, before
                            // the credit check.
                            App.OnNumChanged();
                            // Signing in again reads the credits left now. While credits remain,
                            // the ask is recorded and one credit is spent before returning.
                            await App.AutoLogin();
                            int available = App.user.Available;
                            // Example with eid 57: an ask with 0 credits returns "need_pay:57",
                            // while an ask with 2 credits records the ask, spends one credit and
                            // returns "Not_pay:57".
                            if (isask)
                            {
                                if (available > 0)
                                {
                                    // Records the ask for eid and then spends one credit; both
                                    // calls are awaited in that order before the result returns.
                                    await App.businessService.UpExamplsAsk(eid);//易经简单问卦，独立
                                    await App.businessService.UpAvailable();
                                    IsBusy = false;
                                    return $"Not_pay:{eid}";
                                }
                                else
                                {
                                    IsBusy = false;
                                    return $"need_pay:{eid}";
                                }
                            }
                            else
                            {
                                // A save that is not an ask spends a credit only when one remains,
                                // and returns "Not_pay" in both cases.
                                if (available > 0)
                                {
                                    await App.businessService.UpExamplsAsk(eid);
                                    await App.businessService.UpAvailable();
                                }
                            }
                            IsBusy = false;
                            return $"Not_pay:{eid}";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception goes to Sentry and the method continues to the empty-string
                // return.
                Sentry.SentrySdk.CaptureException(ex);
                IsBusy = false;
            }
            IsBusy = false;
            return "";
        }

        /// <summary>
        /// Closes the current popup, waits 150 ms, then queues the next popup on the main thread
        /// without awaiting it. The returned task therefore completes before the next popup has
        /// been shown or closed.
        /// </summary>
        public static async Task CloseThenShow(CommunityToolkit.Maui.Views.Popup current, CommunityToolkit.Maui.Views.Popup next)
        {
            await current.CloseAsync();
            await Task.Delay(150); // 视觉过渡
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopupAsync(next);
            });
        }

        /// <summary>
        /// The setter notifies on every assignment, even when the same object is assigned again.
        /// </summary>
        public ReqEntity RequestEntity
        {
            get => reqEntity;
            set
            {
                reqEntity = value;
                OnPropertyChanged(nameof(RequestEntity));
            }
        }
        
        public string ButName
        {
            get => butName;
            set
            {
                butName = value;
                OnPropertyChanged(nameof(ButName));
            }
        }

        //智能建议
        private ObservableCollection<DivinationtypeEntity> _firstLevelItems;
        private DivinationtypeEntity _selectedFirstLevelItem;
        private DivinationtypeItemsEntity _selectedSecondLevelItem;

        public ObservableCollection<DivinationtypeEntity> FirstLevelItems
        {
            get => _firstLevelItems;
            set
            {
                _firstLevelItems = value;
                OnPropertyChanged(nameof(FirstLevelItems));
            }
        }

        public DivinationtypeEntity SelectedFirstLevelItem
        {
            get => _selectedFirstLevelItem;
            set
            {
                // A picker hands back null when a new form is bound to it; that clears the
                // subcategory list. Changing the category clears the subcategory list but leaves
                // SelectedSecondLevelItem as it was.
                _selectedFirstLevelItem = value;
                OnPropertyChanged(nameof(SelectedFirstLevelItem));
                // A null category passes id 0, which falls to the default case. Categories 5 to 11
                // have no table either, so choosing 天气 (id 5) leaves the subcategory list empty.
                LoadSecondLevelItems(_selectedFirstLevelItem?.id ?? 0);
            }
        }

        public DivinationtypeItemsEntity SelectedSecondLevelItem
        {
            get => _selectedSecondLevelItem;
            set
            {
                _selectedSecondLevelItem = value;
                OnPropertyChanged(nameof(SelectedSecondLevelItem));
            }
        }
        private ObservableCollection<DivinationtypeItemsEntity> _secondLevelItems;
        /// <summary>
        /// Starts as an empty collection from LoadFirstLevelItems and is filled by
        /// LoadSecondLevelItems; the setter notifies only when the whole collection is replaced.
        /// </summary>
        public ObservableCollection<DivinationtypeItemsEntity> SecondLevelItems
        {
            get => _secondLevelItems;
            set
            {
                _secondLevelItems = value;
                OnPropertyChanged(nameof(SecondLevelItems));
            }
        }

        // 公开属性供 XAML 绑定
        public string SelectedRadioButton
        {
            get => _selectedRadioButton;
            set
            {
                // The value starts as the 成败 resource and is copied into RequestEntity.Zguanzhu at
                // save time.
                if (_selectedRadioButton != value)
                {
                    _selectedRadioButton = value;
                    OnPropertyChanged(nameof(SelectedRadioButton));
                }
            }
        }
        /// <summary>
        /// Declared async void but awaits nothing, so it finishes synchronously inside the
        /// constructor.
        /// </summary>
        public async void LoadFirstLevelItems()
        {
            // The ids 1 to 11 are the values LoadSecondLevelItems switches on and the values saved
            // as whyarea.
            FirstLevelItems = new ObservableCollection<DivinationtypeEntity>
            {
                new DivinationtypeEntity { id = 1, TypeName =  AppResources.财运 },
                new DivinationtypeEntity { id = 2, TypeName =  AppResources.婚姻 },
                new DivinationtypeEntity { id = 3, TypeName =  AppResources.事业 },
                new DivinationtypeEntity { id = 4, TypeName =  AppResources.失物 },
                new DivinationtypeEntity { id = 5, TypeName =  AppResources.天气 },
                new DivinationtypeEntity { id = 6, TypeName =  AppResources.比赛 },
                new DivinationtypeEntity { id = 7, TypeName =  AppResources.合作 },
                new DivinationtypeEntity { id = 8, TypeName =  AppResources.出行 },
                new DivinationtypeEntity { id = 9, TypeName =  AppResources.学业 },
                new DivinationtypeEntity { id = 10, TypeName =  AppResources.行人 },
                new DivinationtypeEntity { id = 11, TypeName =  AppResources.其他事项 }
            };

            SecondLevelItems = new ObservableCollection<DivinationtypeItemsEntity>(); // 初始化空集合
        }

        /// <summary>
        /// Passes straight through to the business service; the picker lists in this class are
        /// built locally rather than from this call.
        /// </summary>
        public async Task<List<DivinationtypeEntity>> GetDivinationtypeAll()
        {
            return await App.businessService.GetDivinationtypeAll();
        }
        public async Task<List<DivinationtypeItemsEntity>> GetDivinationtypeItems(int id)
        {
            return await App.businessService.GetDivinationtypeItems(id);
        }

        /// <summary>
        /// Clears and refills the same collection instead of replacing it, so bound pickers keep
        /// their source and see each removal and addition. Subcategory ids restart at 1 in every
        /// category and Pid repeats the parent id, so a whyarea1 value means something only
        /// together with whyarea.
        /// </summary>
        private void LoadSecondLevelItems(int SelectedCategoryId )
        {
            // 清空 SecondLevelItems 集合
            SecondLevelItems.Clear();

            // 根据选择的级别动态加载数据
            switch (SelectedCategoryId)
            {
                case 1: // 财运
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 1, Pid = 1, TypeName =  AppResources.私人摊点店铺 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 2, Pid = 1, TypeName =  AppResources.合作求财 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 3, Pid = 1, TypeName =  AppResources.投资入股 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 4, Pid = 1, TypeName =  AppResources.时机把握 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 5, Pid = 1, TypeName =  AppResources.经济合同 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 6, Pid = 1, TypeName =  AppResources.招标 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 7, Pid = 1, TypeName =  AppResources.购物进货与库存 });   
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 8, Pid = 1, TypeName =  AppResources.贩运 });        
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 9, Pid = 1, TypeName =  AppResources.抓奖 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 10, Pid = 1, TypeName =  AppResources.讨债 });       //不明确母项，属于子项
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 11, Pid = 1, TypeName =  AppResources.贷款 });       //不明确母项，属于子项
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 12, Pid = 1, TypeName =  AppResources.放债 });       //不明确母项，属于子项
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 13, Pid = 1, TypeName =  AppResources.其他 });

                    break;
                case 2: // 婚姻
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 1, Pid = 2, TypeName =  AppResources.何时有对象 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 2, Pid = 2, TypeName =  AppResources.何时能结婚 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 3, Pid = 2, TypeName =  AppResources.对方喜欢我不 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 4, Pid = 2, TypeName =  AppResources.能约出对方吗 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 5, Pid = 2, TypeName =  AppResources.这次约会有后续没了 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 6, Pid = 2, TypeName =  AppResources.对方是否出轨 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 7, Pid = 2, TypeName =  AppResources.要不要离婚 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 8, Pid = 2, TypeName =  AppResources.婚姻 });

                    break;
                case 3: // 事业
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 1, Pid = 3, TypeName =  AppResources.面试 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 2, Pid = 3, TypeName =  AppResources.考试 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 3, Pid = 3, TypeName =  AppResources.调动 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 4, Pid = 3, TypeName =  AppResources.晋升 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 5, Pid = 3, TypeName =  AppResources.辞职  });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 6, Pid = 3, TypeName =  AppResources.前途  });
                    break;
                case 4: // 失物
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 1, Pid = 4, TypeName =  AppResources.贵重物品 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 2, Pid = 4, TypeName =  AppResources.证件类 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 3, Pid = 4, TypeName =  AppResources.宠物 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 4, Pid = 4, TypeName =  AppResources.人体辅助类 });
                    SecondLevelItems.Add(new DivinationtypeItemsEntity { id = 5, Pid = 4, TypeName =  AppResources.其他 });
                    break;
                default:
                    break;
            }
        }
    }
}
