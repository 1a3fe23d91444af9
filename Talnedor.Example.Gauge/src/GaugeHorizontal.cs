/*
 * Shows one live tag value as a horizontal progress bar hosted by the operator runtime. Load reads
 * the tag name and range from a parameter string, applies the range to the bar, and subscribes to
 * the live value service through the client it was given. The service then calls UpdateBinding,
 * which passes values for the configured tag to SetValue to be clamped and drawn. The client field
 * is shared by Load and the subscribe and unsubscribe methods, so Load must run before either can
 * reach the service.
 */
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Talnedor.Example.Gauge
{
    public class GaugeHorizontal : UserControl, IHostedControl, IBindingNotification
    {
        private ISym3OperatorClient client;
        private string m_tagName = "";
        /// <summary>
        /// The range defaults to 0 to 100 until Load replaces it with the min and max parameters.
        /// </summary>
        private int m_max = 100;
        private int m_min;
        private IContainer components;
        private ProgressBar progressBar1;
        private List<string> tags = new List<string>();

        public GaugeHorizontal()
        {
            InitializeComponent();
        }

        #region IHostedControl 成员

        public void Load(ControlRunningMode mode, ISym3OperatorClient client, ISym3OperatorEditor editor, string parameters)
        {
            this.client = client;
            if (mode == ControlRunningMode.Run)
            {
                // Parameters are semicolon-separated key=value pairs such as
                // "tag=T1;min=0;max=200". Unknown keys are ignored, a repeated key keeps its last
                // value, and a non-numeric min or max makes int.Parse throw. Outside Run mode
                // nothing is parsed and no subscription is made.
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

                // The bar's range must match m_min and m_max, because SetValue clamps to those
                // fields and ProgressBar.Value rejects anything outside Minimum to Maximum.
                progressBar1.Minimum = m_min;
                progressBar1.Maximum = m_max;

                // The top-level form's Caller is passed on, or null if the form is not an
                // ICallerHolder. SubscribeLiveValue does not use it.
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
            // silently, and the gauge then never updates.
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
        /// Reports no value with Bad quality, so nothing can be read back from the gauge.
        /// </summary>
        public bool GetLiveValue(string propertyName, out object value, out Quality quality, bool useTagValue = false)
        {
            quality = Quality.Bad;
            value = null;
            return false;
        }

        public void UpdateBinding(string propertyName, int index, object value, Quality quality)
        {
            
            // Only updates whose propertyName equals the configured tag name are drawn. Index and
            // quality are ignored, so a bad-quality value is still shown.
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

            // The value is parsed from its string form. If parsing fails, TryParse leaves 0, which
            // is then clamped like any other number. For example, with min 0 and max 100, "150"
            // clamps to 100, "-5" clamps to 0, and "42.9" truncates to 42.
            double doubleValue = 0;
            double.TryParse(value.ToString(), out doubleValue);
            if (doubleValue < m_min)
            {
                doubleValue = m_min;
            }

            if (doubleValue > m_max)
            {
                doubleValue = m_max;
            }

            progressBar1.Value = (int)doubleValue;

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
            progressBar1 = new ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            progressBar1.Dock = DockStyle.Fill;
            progressBar1.Location = new Point(0, 0);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(343, 23);
            progressBar1.TabIndex = 1;
            // 
            // UserControlBarChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Controls.Add(progressBar1);
            this.Name = "UserControlBarChart";
            this.Size = new System.Drawing.Size(343, 23);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
