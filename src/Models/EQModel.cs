/*
 * Describes one equalizer: a collection of per-band GFQModel entries, plus high and low edge
 * settings that each have a type selector and limits. GFQT has no initializer, so it is null on a
 * new instance and must be assigned before anything enumerates it; replacing the whole collection
 * raises GFQT's change event. The comments call the edge values gains, but their defaults are
 * 20200, which equals the top of the 20.0–20200.0 range documented on GFQModel.Freq, and 19.7,
 * which sits just below that range's floor. IsDrawHL is an auto-property that starts true and
 * raises no event when changed.
 */
using BlankApp.helps;
using System;
using System.Windows;
using System.Windows.Ink;

namespace BlankApp.Models
{
    /// <summary>
    /// 均衡调节Model
    /// </summary>
    [Serializable]
    public class EQModel:BaseModel
    {      
        private ItemsChangeObservableCollection<GFQModel> gFQT;
        /// <summary>
        /// 均衡中GFQ的集合
        /// </summary>
        public ItemsChangeObservableCollection<GFQModel> GFQT
        {
            get { return gFQT; }
            set 
            {
                gFQT = value;
                OnPropertyChanged(nameof(GFQT));
            }
        }
        /// <summary>
        /// ViaMax_H and ViaMax_L repeat this 20200 default, and ViaMin_H and ViaMin_L repeat
        /// L_VAL's 19.7, so all the edge values start on the same two numbers.
        /// </summary>
        private float h_VAL = 20200;
        /// <summary>
        /// 高频最大增益值
        /// </summary>
        public float H_VAL
        {
            get { return h_VAL; }
            set 
            {
                h_VAL = value;
                OnPropertyChanged("H_VAL");
            }
        }
        private float l_VAL= 19.7f;
        /// <summary>
        /// 低频最大增益值
        /// </summary>
        public float L_VAL
        {
            get { return l_VAL; }
           set 
            {
                l_VAL = value;
                OnPropertyChanged("L_VAL");
            }
        }

        /// <summary>
        /// The default of 2 selects the third option in the mapping above. Values outside 0–2 are
        /// stored without complaint.
        /// </summary>
        private int hType =2 ;
        /// <summary>
        /// 高0即：高通12，1：高通24,2：高架
        /// </summary>
        public int HType
        {
            get { return hType; }
            set 
            {
                hType = value;
                OnPropertyChanged("HType");
            }
        }


        /// <summary>
        /// Uses the same scheme and default as HType but is kept separately, so the low edge can
        /// use a different type from the high edge.
        /// </summary>
        private int lType=2;
        /// <summary>
        /// 低：0表示低通12，1：低通24，2：低架
        /// </summary>
        public int LType
        {
            get { return lType; }
            set 
            {
                lType = value;
                OnPropertyChanged("LType");

            }
        }
        private float viaMax_H = 20200;
        /// <summary>
        /// 高的最大增益值
        /// </summary>
        public float ViaMax_H
        {
            get { return viaMax_H; }
            set 
            {
                viaMax_H = value;
                OnPropertyChanged("ViaMax_H");
            }
        }

        /// <summary>
        /// The minimum and maximum for each edge are independent floats. Nothing keeps ViaMin_H
        /// below ViaMax_H, or ViaMin_L below ViaMax_L.
        /// </summary>
        private float viaMin_H = 19.7f;
        /// <summary>
        /// 高的增益最小值
        /// </summary>
        public float ViaMin_H
        {
            get { return viaMin_H; }
            set 
            {
                viaMin_H = value;
                OnPropertyChanged("ViaMin_H");
            }
        }

        private float viaMax_L= 20200;
        /// <summary>
        /// 低的增益最大值
        /// </summary>
        public float ViaMax_L
        {
            get { return viaMax_L; }
            set 
            {
                viaMax_L = value;
                OnPropertyChanged("ViaMax_L");
            }
        }

        private float viaMin_L= 19.7f;
        /// <summary>
        /// 低的增益最小值
        /// </summary>
        public float ViaMin_L
        {
            get { return viaMin_L; }
            set 
            {
                viaMin_L = value;
                OnPropertyChanged("ViaMin_L");
            }
        }

        /// <summary>
        /// 是否绘制高低通曲线
        /// </summary>
        public bool IsDrawHL { get; set; } = true;


        private bool byBass;
        /// <summary>
        /// 是否低音复原开启
        /// </summary>
        public bool ByBass
        {
            get { return byBass; }
            set 
            {
                byBass = value;
                OnPropertyChanged("ByBass");
            }
        }

        /// <summary>
        /// Starts at 0, and any int is accepted.
        /// </summary>
        private int amountOfDot;
        /// <summary>
        /// 幅度
        /// </summary>
        public int AmountOfDot
        {
            get { return amountOfDot; }
            set 
            {
                amountOfDot = value;
                OnPropertyChanged("AmountOfDot");
            }
        }

    }
}
