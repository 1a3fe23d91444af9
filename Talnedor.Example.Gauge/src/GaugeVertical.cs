/*
 * Shows one live tag value as a vertical level: a green control background with a black panel
 * docked at the top that grows to hide the unfilled part. Load parses the tag name and range, then
 * subscribes through the client to the live value service, which calls UpdateBinding. Values for
 * the configured tag go to SetValue, which resizes the black panel. Unlike the horizontal gauge,
 * the range is kept only in fields and values are not clamped.
 */
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Operator.Runtime;
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Talnedor.Example.Gauge
{
    public class GaugeVertical :UserControl, IHostedControl, IBindingNotification
    {
        private ISym3OperatorClient client;
        private string m_tagName = "";
        private int m_max = 100;
        private int m_min;
        private Panel panelBlack = new Panel();
        private IContainer components;

        public GaugeVertical()
        {
            // The green background and black panel are set after InitializeComponent so they
            // override its ActiveCaption colour. The panel starts at height 0, so the control
            // shows fully green until a value arrives.
            InitializeComponent();

            this.BackColor = Color.Green;
            panelBlack.Dock = DockStyle.Top;
            panelBlack.BackColor = Color.Black;
            panelBlack.Height = 0;
            this.Controls.Add(panelBlack);


        }

        #region IHostedControl 成员

        public void Load(ControlRunningMode mode, ISym3OperatorClient client, ISym3OperatorEditor editor, string parameters)
        {
            this.client = client;
            if (mode == ControlRunningMode.Run)
            {
                // The parameter format is semicolon-separated key=value pairs. Unknown keys are
                // ignored, the last repeat of a key wins, and int.Parse throws on a non-numeric
                // min or max.
                string[] items = parameters.Split(';');

                foreach (string item in items)
                {
                    string[] kv = item.Split('=');
                    if (kv[0] == "tag")
                    {
                        m_tagName = kv[1];
                    }
                    else if (kv[0] == "min")
                    {
                        m_min = int.Parse(kv[1]);
                    }
                    else if (kv[0] == "max")
                    {
                        m_max = int.Parse(kv[1]);
                    }
                }



                // The top-level form's Caller, or null, is passed along, but SubscribeLiveValue
                // does not use it.
                ICallerHolder callHolder = this.TopLevelControl as ICallerHolder;
                SubscribeLiveValue(callHolder?.Caller);
            }
        }

        public void BeforeDispose()
        {
            
        }



        #endregion

        #region IBindingNotification 成员

        public void SubscribeLiveValue(object caller)
        {
            // If the client, its project or the live value service is missing, the call returns
            // silently and the gauge keeps its initial look.
            if (client == null)
            {
                return;
            }

            if (client.Project == null)
            {
                return;
            }

            if (client.Project.LiveValueService == null)
            {
                return;
            }
            client.Project.LiveValueService.Subscribe(this,m_tagName, m_tagName, -1);
        }

        public void UnsubscribeLiveValue()
        {
            if (client == null)
            {
                return;
            }

            if (client.Project == null)
            {
                return;
            }

            if (client.Project.LiveValueService == null)
            {
                return;
            }
            client.Project.LiveValueService.Unsubscribe(this);
        }

        /// <summary>
        /// Writes from the service are accepted with true and discarded.
        /// </summary>
        public bool SetLiveValue(string propertyName, object value)
        {
            return true;
        }

        /// <summary>
        /// Reports no value with Bad quality.
        /// </summary>
        public bool GetLiveValue(string propertyName, out object value, out Quality quality, bool useTagValue = false)
        {
            quality = Quality.Bad;
            value = null;
            return false;
        }

        public void UpdateBinding(string propertyName, int index, object value, Quality quality)
        {

            // Only the configured tag is drawn. Index and quality are ignored.
            if (m_tagName == propertyName)
            {
                SetValue(m_tagName, value);
                return;
            }
        }

        #endregion

        void SetValue(string tagName, object value)
        {
            if (value == null)
            {
                return;
            }

            // The parsed value (0 when parsing fails) is shifted by min and scaled by the range,
            // and the black panel takes the rest of the height. For example, with Height 298, min
            // 0, max 100 and value 25, the code computes 298*25/100 = 74.5, truncated to 74. The
            // panel is then 224 pixels tall and 74 pixels of green show at the bottom.
            double doubleValue = 0;
            double.TryParse(value.ToString(), out doubleValue);
            doubleValue -= m_min;
            int size = (m_max - m_min);

            // Values outside min to max are not clamped, so the computed height goes below 0 above
            // max and exceeds the control's height below min.
            panelBlack.Height = this.Height - (int)(this.Height * doubleValue / size);
        }



        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

            this.SuspendLayout();
            // 
            // UserControlVerticalBarChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Name = "UserControlVerticalBarChart";
            this.Size = new System.Drawing.Size(23, 298);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
