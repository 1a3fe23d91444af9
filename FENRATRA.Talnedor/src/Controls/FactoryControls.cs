/*
 * Maps a type name to a new control logic object bound to a project and window. CreateControl
 * lower-cases the name and matches it against several aliases per control kind, then calls the
 * matching Create method. Aliases include plain names, spaced names, "component2d" forms and
 * lower-cased TYPE_NAME values such as "controlclock". An unrecognised name yields null. The
 * CreateControlFromXml overloads create the control with the placeholder name "temp" and then load
 * its state from XML.
 */
using System;

using System.Xml.Linq;


namespace FENRATRA.Talnedor.Controls
{
    /// <summary>
    /// The class has no access modifier, so it is internal to its assembly, and it holds only
    /// static methods.
    /// </summary>
    class FactoryControls
    {
        /// <summary>
        /// Creates the logic object and sets Name through the interface before returning it.
        /// </summary>
        public static IControlButton CreateButton(IBaseProject project, IWindow window, string name)
        {
            IControlButton button = new ButtonLogic(project, window);
            button.Name = name;
            return button;
        }

        public static IControlPanel CreatePanel(IBaseProject project, IWindow window, string name)
        {
            IControlPanel panel = new PanelLogic(project, window);
            panel.Name = name;
            return panel;
        }

        public static IControlWrapPanel CreateWrapPanel(IBaseProject project, IWindow window, string name)
        {
            IControlWrapPanel panel = new WrapPanelLogic(project, window);
            panel.Name = name;
            return panel;
        }

        /// <summary>
        /// The label, web browser, image box, clock, gauge, bar, data-log chart, chart and user
        /// creators return the new object without using the name argument.
        /// </summary>
        public static IControlLabel CreateLabel(IBaseProject project, IWindow window, string name)
        {
            return new LabelLogic(project, window);
        }

        public static IControlWebBrowser CreateWebBrowser(IBaseProject project, IWindow window, string name)
        {
            return new WebBrowserLogic(project, window);
        }

        public static IControlImageBox CreateImageBox(IBaseProject project, IWindow window, string name)
        {
            return new ImageBoxLogic(project, window);
        }

        public static IControlClock CreateClock(IBaseProject project, IWindow window, string name)
        {
            return new ClockLogic(project, window);
        }

        public static IControlGauge CreateGauge(IBaseProject project, IWindow window, string name)
        {
            return new GaugeLogic(project, window);
        }

        public static IControlBar CreateBar(IBaseProject project, IWindow window, string name)
        {
            return new BarLogic(project, window);
        }

        public static IControlDataLogChart CreateDataLogChart(IBaseProject project, IWindow window, string name)
        {
            return new DataLogChartLogic(project, window);
        }


        /// <summary>
        /// Returns a Report typed as Reports.IReport. CreateControl can return it as an
        /// IControlLogic only because IReport converts to that interface.
        /// </summary>
        public static Reports.IReport CreateChart(IBaseProject project, IWindow window, string name)
        {
            return new Report(project,window);
        }

        public static IControlUser CreateUser(IBaseProject project, IWindow window, string name)
        {
            return new UserLogic(project, window);
        }

        public static IControlTextDisplay CreateTextDisplay(IBaseProject project, IWindow window, string name)
        {
            IControlTextDisplay textDisplay = new TextDisplayLogic(project, window);
            textDisplay.Name = name;
            return textDisplay;
        }

        public static IControlNumericDisplay CreateNumericDisplay(IBaseProject project, IWindow window, string name)
        {
            IControlNumericDisplay numberDisplay = new NumericDisplayLogic(project, window);
            numberDisplay.Name = name;
            return numberDisplay;
        }

        public static IControlPropertyDisplay CreatePropertyDisplay(IBaseProject project, IWindow window, string name)
        {
            IControlPropertyDisplay propertyDisplay = new PropertyDisplayLogic(project, window);
            propertyDisplay.Name = name;
            return propertyDisplay;
        }

        public static IControlAlarmDisplay CreateAlarmDisplay(IBaseProject project, IWindow window, string name)
        {
            IControlAlarmDisplay alarmDisplay = new AlarmDisplayLogic(project, window);
            alarmDisplay.Name = name;
            return alarmDisplay;
        }

        public static IControlEventDisplay CreateEventDisplay(IBaseProject project, IWindow window, string name)
        {
            IControlEventDisplay eventDisplay = new EventDisplayLogic(project, window);
            eventDisplay.Name = name;
            return eventDisplay;
        }

        public static IControlView3D CreateView3D(IBaseProject project, IWindow window, string name)
        {
            IControlView3D view3D = new View3DLogic(project, window);
            view3D.Name = name;
            return view3D;
        }

        public static IControlHost CreateHostControl(IBaseProject project, IWindow window, string name)
        {
            IControlHost hostControl = new HostControl(project, window);
            hostControl.Name = name;
            return hostControl;
        }

        /// <summary>
        /// typeName is lower-cased with the current culture's rules before matching, so "Clock",
        /// "CLOCK" and "ControlClock" all reach CreateClock. A null typeName throws
        /// NullReferenceException.
        /// </summary>
        public static IControlLogic CreateControl(IBaseProject project, IWindow window, string typeName, string name)
        {
            switch (typeName.ToLower())
            {
                case "button":
                case "component2dbutton":
                case "controlbutton":
                    return CreateButton(project, window, name);

                case "panel":
                case "component2dpanel":
                case "controlpanel":
                    return CreatePanel(project, window, name);

                case "wrappanel":
                case "wrap panel":
                case "controlwrappanel":
                    return CreateWrapPanel(project, window, name);

                case "label":
                case "component2dlabel":
                case "controllabel":
                    return CreateLabel(project, window, name);

                case "webbrowser":
                case "web browser":
                case "controlwebbrowser":
                    return CreateWebBrowser(project, window, name);

                case "imagebox":
                case "image box":
                case "controlimagebox":
                    return CreateImageBox(project, window, name);

                // Both the short name and the lower-cased ClockLogic.TYPE_NAME map to the clock.
                case "clock":
                case "controlclock":
                    return CreateClock(project, window, name);

                case "user":
                case "controluser":
                    return CreateUser(project, window, name);

                // Text displays take five aliases, including the short form "controltext".
                case "text display":
                case "textdisplay":
                case "controltext":
                case "controltextdisplay":
                case "component2dtextdisplay":
                    return CreateTextDisplay(project, window, name);

                case "numericdisplay":
                case "numeric display":
                case "controlnumeric":
                case "controlnumericdisplay":
                case "component2dnumericdisplay":
                    return CreateNumericDisplay(project, window, name);

                case "propertydisplay":
                case "property display":
                case "controlproperty":
                case "controlpropertydisplay":
                case "component2dpropertydisplay":
                    return CreatePropertyDisplay(project, window, name);

                case "alarmdisplay":
                case "alarm display":
                case "component2dalarmdisplay":
                case "controlalarmdisplay":
                    return CreateAlarmDisplay(project, window, name);

                case "view3d":
                case "view 3d":
                case "component2dview3d":
                case "controlview3d":
                    return CreateView3D(project, window, name);

                // The lower-cased HostControl.TYPE_NAME "ControlHost" matches the first of these
                // aliases.
                case "controlhost":
                case "host control":
                case "hostcontrol":
                    return CreateHostControl(project, window, name);

                // Event displays have only this one alias, unlike the other kinds.
                case "controleventdisplay":
                    return CreateEventDisplay(project, window, name);

                case "gauge":
                case "controlgauge":
                    return CreateGauge(project, window, name);

                case "chart":
                case "controlchart":
                    return CreateChart(project, window, name);

                case "datalogchart":
                case "controldatalogchart":
                    return CreateDataLogChart(project, window, name);

                case "bar":
                case "controlbar":
                    return CreateBar(project, window, name);

            }
            // An unmatched name falls through to null rather than throwing, so callers must check
            // the result.
            return null;
        }

        /// <summary>
        /// Creates the control with the placeholder name "temp" and loads the XML only when the
        /// type name was recognised; otherwise it returns null without reading the XML.
        /// </summary>
        public static IControlLogic CreateControlFromXml(IBaseProject project, IWindow window, string typeName, string xml)
        {
            IControlLogic control = FactoryControls.CreateControl(project, window, typeName, "temp");
            if (control != null)
            {
                control.FromXmlString(xml);
            }
            return control;
        }

        /// <summary>
        /// Same as the string overload, but passes an already parsed XElement to the control's
        /// XElement overload of FromXmlString.
        /// </summary>
        public static IControlLogic CreateControlFromXml(IBaseProject project, IWindow window, string typeName, XElement root)
        {
            IControlLogic control = FactoryControls.CreateControl(project, window, typeName, "temp");
            if (control != null)
            {
                control.FromXmlString(root);
            }
            return control;
        }

    }
}
