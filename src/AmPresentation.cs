using AutoMate.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using IAM10CallbackGUI = Interop.AM10ActionPluginTemplate.IAM10CallbackGUI;
using IAM10GUI = Interop.AM10ActionPluginTemplate.IAM10GUI;

namespace AutoMate.Plugins.UI {
	[ComVisible(true)]
	public abstract class AmPresentation : AmPluginComponent, IAM10GUI {

        internal const int LogEventUiError = 2000;

        private const string CustomTypeDeclaration = "CUSTOMTYPENAME";
        private const string CustomTypeProperty = "Property";
        private const string CustomTypePropertyName = "Name";
        private const string CustomTypePropertyType = "Type";


		#region Member Fields
		private bool mInitialized;
        private IAM10CallbackGUI mCallback;
        private Dictionary<ActionInfo, ActionPresentation> mActionPres;
		#endregion Member Fields


		#region Cot'r
		protected AmPresentation() {
			mInitialized = false;
			mCallback = null;
			mActionPres = new Dictionary<ActionInfo, ActionPresentation>();
            Engine = null;
		}
		#endregion Cot'r


		#region Properties

		public IEnumerable<ActionInfo> Actions {
			get { return mActionPres.Keys; }
			}

		public ActionPresentation GetPresentation(ActionInfo info) {
			return mActionPres[info];
			}
		#endregion Properties


		#region Methods
		public void Initialize(string actionName) {
			if (mInitialized) return;
			mInitialized = true;
			var atts = this.GetType().GetCustomAttributes(typeof(PluginPresentationAttribute), false);
			if (atts != null) {
				foreach (PluginPresentationAttribute att in atts) {
					if (att.Ui != null && att.Ui.IsSubclassOf(typeof(UiEngine))) {
						this.Engine = (UiEngine)Activator.CreateInstance(att.Ui);
						this.Engine.Presentation = this;
						break;
						}
					}
				} //End if (atts != null)

			var a = this.GetType().Assembly;
			var presenters = a.GetTypes();
			foreach (var type in presenters) {
				if (type.IsSubclassOf(typeof(ActionPresentation))) {

					// See if an explicit assignment was made
					atts = type.GetCustomAttributes(typeof(ActionPresentationAttribute), false);
					foreach (ActionPresentationAttribute att in atts) {
						if (att.Presents != null) {
							var info = base.Info.FindAction(att.Presents);
							if (info != null) {
								if (mActionPres.ContainsKey(info)) {
									break;
									}
								var act = (ActionPresentation)Activator.CreateInstance(type);
								act.Info = info;
								act.Presentation = this;
								mActionPres.Add(info, act);

								//	Look for activity editors that build off using the main action
								//	presentation. This way we can have subclassed activity editor
								//	forms that have custom added controls.
								var attr = type.GetCustomAttributes(typeof(ExternalEditorReferenceAttribute), false);
								foreach (ExternalEditorReferenceAttribute editorRef in attr) {
									var editorType = editorRef.Editor;
									var editorAtts = editorType.GetCustomAttributes(
										typeof(ActivityPresentationAttribute), false);
                                    if ((editorAtts == null) || (editorAtts.Length < 1))
                                        continue;
									var editorAtt = (ActivityPresentationAttribute)editorAtts[0];
									if (editorAtt.EditorView != ActivityEditorView.Default)
										continue;
									var actType = editorAtt.Presents;
									var activity = base.Info.FindActivity(actType);
									if (activity != null) {
										if (mActionPres.ContainsKey(activity.Action)) {
											var actPres = mActionPres[activity.Action];
											actPres.AddEditor(activity, editorRef.Editor);
											}
										}
									}
								act.RaiseActionInitialized();
								} //End if (info != null)
							} //End if (att.Presents != null)
						} //End foreach (att in atts)
					} //End if (type.IsSubclassOf(typeof(ActionPresentation)))
				} //End foreach (type in presenters)

			foreach (var presenter in presenters) {
				atts = presenter.GetCustomAttributes(typeof(ActivityPresentationAttribute), false);
				foreach (ActivityPresentationAttribute att in atts) {
					if (att.Presents != null && att.EditorView == ActivityEditorView.Default) {
						var activity = base.Info.FindActivity(att.Presents);
						if (activity != null) {
							if (mActionPres.ContainsKey(activity.Action)) {
								var actPres = mActionPres[activity.Action];
								actPres.AddEditor(activity, presenter);
								}
							}
						}
					}
				} //End foreach (presenter in presenters)

			if (Engine != null)
				Engine.Initialize();
		}


        private UiEngine Engine { get; set; }


        public IntPtr MainWindowHandle { get; private set; }

        public ActionPresentation GetActionPresentation(ActionInfo action) {
            if (action == null || !mActionPres.ContainsKey(action))
                return null;
            return mActionPres[action];
        }
		#endregion Methods


		#region IAM10GUI Implementation
		public void GetActionHIcons(string ActionName, out int HIcon1616, out int HIcon3232, out int HIcon4848) {
			HIcon1616 = HIcon3232 = HIcon4848 = 0;
            ActionInfo action = null;
            if (base.Info == null || (action = base.Info.GetAction(ActionName)) == null) {
#if DEBUG
                if (base.Info == null) System.Diagnostics.Debug.WriteLine("GetActionHIcons: PluginComponent is null");
                if (action == null) System.Diagnostics.Debug.WriteLine(string.Format("GetActionHIcons: Action is null (ActionName: {0})", ActionName));
#endif
                return;
            }
            if (!mActionPres.ContainsKey(action)) {
#if DEBUG
                System.Diagnostics.Debug.WriteLine(string.Format("GetActionHIcons: ActionPresentation is null (ActionName: {0})", ActionName));
#endif
                return;
            }

			var actPresentation = mActionPres[action];
			if (actPresentation.ActionIcon16 != null)
				HIcon1616 = (int)actPresentation.ActionIcon16.Handle;
#if DEBUG
            else System.Diagnostics.Debug.WriteLine(string.Format("GetActionHIcons: ActionIcon16 is null (ActionName: {0})", ActionName));
#endif
			if (actPresentation.ActionIcon32 != null)
				HIcon3232 = (int)actPresentation.ActionIcon32.Handle;
#if DEBUG
            else System.Diagnostics.Debug.WriteLine(string.Format("GetActionHIcons: ActionIcon32 is null (ActionName: {0})", ActionName));
#endif
			if (actPresentation.ActionIcon48 != null)
				HIcon4848 = (int)actPresentation.ActionIcon48.Handle;
#if DEBUG
            else System.Diagnostics.Debug.WriteLine(string.Format("GetActionHIcons: ActionIcon48 is null (ActionName: {0})", ActionName));
#endif
        }

        public int GetActionImageHBitmap(string ActionName, int Size) { 
            int ret = 0;
            ActionInfo action = null;
            if (base.Info == null || (action = base.Info.GetAction(ActionName)) == null) {
#if DEBUG
                if (base.Info == null) System.Diagnostics.Debug.WriteLine("GetActionHIcons: PluginComponent is null");
                if (action == null) System.Diagnostics.Debug.WriteLine(string.Format("GetActionHIcons: Action is null (ActionName: {0})", ActionName));
#endif
                return ret;
            }
            if (!mActionPres.ContainsKey(action)) {
#if DEBUG
                System.Diagnostics.Debug.WriteLine(string.Format("GetActionHIcons: ActionPresentation is null (ActionName: {0})", ActionName));
#endif
                return ret;
            }

            var actPresentation = mActionPres[action];
            System.Drawing.Bitmap bmp = null;
            switch(Size) {
                case 16:
                    if (actPresentation.ActionIcon16 != null) {
                        bmp = actPresentation.ActionIcon16.ToBitmap();
                    }
#if DEBUG
                    else System.Diagnostics.Debug.WriteLine(string.Format("GetActionImage: ActionIcon16 is null (ActionName: {0})", ActionName));
#endif
                    break;
                case 32:
                    if (actPresentation.ActionIcon32 != null) 
                        bmp = actPresentation.ActionIcon32.ToBitmap();
#if DEBUG
                    else System.Diagnostics.Debug.WriteLine(string.Format("GetActionImage: ActionIcon32 is null (ActionName: {0})", ActionName));
#endif
                    break;
                case 48:
                    if (actPresentation.ActionIcon48 != null)
                        bmp = actPresentation.ActionIcon48.ToBitmap();
#if DEBUG
                    else System.Diagnostics.Debug.WriteLine(string.Format("GetActionImage: ActionIcon48 is null (ActionName: {0})", ActionName));
#endif
                    break;
            }
            if (bmp != null)
                using (bmp)
                    ret = bmp.GetHbitmap().ToInt32();
            return ret;
        }

        public void StepAdded(string AML, string TaskId, string FunctionName) {
            if (!string.IsNullOrWhiteSpace(AML)) {
                AmlParam param = CreateParam(AML);
                if (base.Info != null && param != null && !string.IsNullOrWhiteSpace(param.ActionTag) && param.Has("SESSION")) {
                    var sessionName = param.GetString("SESSION");
                    if (!string.IsNullOrWhiteSpace(sessionName)) {
                        var act = base.Info.FindActivity(param);
                        if (act != null) {
                            var metadata = act.GetMetadata();
                            if (metadata != null) {
                                if (metadata.CreatesSession) {
                                    RegisterSessionName(param.ActionTag, sessionName);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void StepDeleted(string AML, string TaskId, string FunctionName) {
            if (!string.IsNullOrWhiteSpace(AML)) {
                AmlParam param = CreateParam(AML);
                if (base.Info != null && param != null && !string.IsNullOrWhiteSpace(param.ActionTag) && param.Has("SESSION")) {
                    var sessionName = param.GetString("SESSION");
                    if (!string.IsNullOrWhiteSpace(sessionName)) {
                        var act = base.Info.FindActivity(param);
                        if (act != null) {
                            var metadata = act.GetMetadata();
                            if (metadata != null) {
                                if (metadata.CreatesSession) {
                                    UnregisterSessionName(param.ActionTag, sessionName);
                                }
                            }
                        }
                    }
                }
            }
        }

        public bool ShowForm(long ParentWindow, string strTagline, bool bStepStatus,
                out string strNewTagline, out bool bNewStepStatus) {
            bNewStepStatus = bStepStatus;
            strNewTagline = strTagline;
            this.MainWindowHandle = (IntPtr)ParentWindow;
            if (Engine == null)
                return false;
			AmlParam param;
            try {
                param = CreateParam(strTagline);
            } catch (Exception) {
                Engine.ShowErrorMessage(AutoMate.Resources.Plugins.R.MalformedParameter);
                return false;
                }
            var activity = base.Info.FindActivity(param);
            if (activity == null)
                return false;
            if (!mActionPres.ContainsKey(activity.Action))
                return false;
            param.LoadMaps(activity.Action);
            param.Activity = activity;
            param.ApplyActivityConstraints();
            bool ret = false;
            try {
                ret = Engine.ShowActionSettings(mActionPres[activity.Action],
                    param, (IntPtr)ParentWindow, ref bNewStepStatus);
                strNewTagline = param.Markup;
            } catch (Exception ex) {
                WriteToWindowsLog(LogEventUiError, AutoMate.Resources.Plugins.R.WindowsLogUiError_f,
                        this.GetType().Name ?? string.Empty, strTagline ?? string.Empty, ex.Message ?? string.Empty, ex.StackTrace ?? string.Empty);
                Engine.ShowErrorMessage(AutoMate.Resources.Plugins.R.UnexpectedUiError);
            }
            return ret;
		}

		public void ResetForm(string strActionTag) {
			}

        public object pCallbackGUI {
            get { return mCallback; }
            set { mCallback = (value == null) ? null : (IAM10CallbackGUI)value; }
            }

		[ComVisible(false)]
		public bool ShowForm(long ParentWindow, string strTagline, bool bStepStatus, out AmlParam p, out bool bNewStepStatus) {
			bNewStepStatus = bStepStatus;
			this.MainWindowHandle = (IntPtr)ParentWindow;
			p = null;
            if (Engine == null)
				return false;
			try {
				p = CreateParam(strTagline);
                } catch {
				Engine.ShowErrorMessage(AutoMate.Resources.Plugins.R.MalformedParameter);
				return false;
                }
			var activity = base.Info.FindActivity(p);
			if (activity == null)
				return false;
			if (!mActionPres.ContainsKey(activity.Action))
				return false;
			p.LoadMaps(activity.Action);
			p.Activity = activity;
			p.ApplyActivityConstraints();
			bool ret = false;
			try {
				ret = Engine.ShowActionSettings(mActionPres[activity.Action],
					p, (IntPtr)ParentWindow, ref bNewStepStatus);
            } catch (Exception ex) {
                WriteToWindowsLog(LogEventUiError, AutoMate.Resources.Plugins.R.WindowsLogUiError_f,
                        this.GetType().Name ?? string.Empty, strTagline ?? string.Empty, ex.Message ?? string.Empty, ex.StackTrace ?? string.Empty);
                Engine.ShowErrorMessage(AutoMate.Resources.Plugins.R.UnexpectedUiError);
                }
			return ret;
            }
		#endregion IAM10GUI Implementation

        public IAM10CallbackGUI Callback {
            get { return mCallback; }
        }

        public IEnumerable<KeyValuePair<string, string>> GetManagedTasks() {
            if (this.Callback == null)
                return null;
            var taskList = this.Callback.GetManagedTaskList();
            var ret = new List<KeyValuePair<string, string>>();
            if (taskList != null) {
                var rows = taskList.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
                var delim = new [] {','};
                ret.AddRange(from pair in rows
                             select pair.Split(delim, 2) into kv
                             let name = kv.Length > 0 ? kv[0] : null
                             let value = kv.Length > 1 ? kv[1] : null
                             select new KeyValuePair<string, string>(name, value));
            }
			return ret.OrderBy(kvp => kvp.Value);
        }

        public IEnumerable<string> GetVariables() {
            string names = null;
            if (this.Callback == null || (names = this.Callback.GetVariableList()) == null)
                return new string[] { };
            return names.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        public IEnumerable<string> GetLabels() {
            string labels;
            if (this.Callback == null || string.IsNullOrEmpty(
                    labels = this.Callback.GetLabelList()))
                return new string[] { };
            return labels.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        public IEnumerable<string> GetTaskFuntions() {
            string functionNames;
            if (this.Callback == null || string.IsNullOrEmpty(
                    functionNames = this.Callback.GetTaskFunctionNames()))
                return new string[] { };
            return functionNames.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal IEnumerable<string> GetSessionNames(string ActionName) {
            string sessionNameList = null;
            if (this.Callback == null || string.IsNullOrEmpty(
                sessionNameList = this.Callback.GetSessionNames(ActionName)))
                return new string[] { };
            return sessionNameList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal bool RegisterSessionName(string key, string value) {
            if (this.Callback == null) return false;
            return this.Callback.RegisterSessionName(key, value);
        }

        internal bool UnregisterSessionName(string key, string value) {
            if (this.Callback == null) return false;
            return this.Callback.UnregisterSessionName(key, value);
        }

        internal IEnumerable<string> GetTypeDefinitionNames() {
            string typeDefinitionNameList = null;
            if (this.Callback == null || string.IsNullOrEmpty(
                typeDefinitionNameList = this.Callback.GetTypeDefinitionNames()))
                return new string[] { };
            return typeDefinitionNameList.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal string GetTypeDefinition(string key) {
            if (this.Callback == null) return null;
            return this.Callback.GetTypeDefinition(key);
        }

        internal bool DoesTypeDefinitionExist(string key) {
            if (this.Callback == null) return false;
            return this.Callback.DoesTypeDefinitionExist(key);
        }

        internal bool RegisterTypeDefinition(string key, string value) {
            if (this.Callback == null) return false;
            this.Callback.RegisterTypeDefinition(key, value);
            return true;
        }

        internal bool UnregisterTypeDefinition(string key) {
            if (this.Callback == null) return false;
            this.Callback.UnregisterTypeDefinition(key);
            return true;
        }

        public string LaunchExpressionBuilder(string expression) {
            string answer = expression;
            if (this.Callback == null )
                return null;
            var ret = this.Callback.ShowExpressionBuilder(expression, ref answer);
            if (ret != 1)
                return null;
            return answer;
        }

        public string GetExpressionBuilderVariablesXML() {
            return Callback.GetExpressionBuilderVariablesXML();
        }

        public string ExpressionBuilderDoCommand(string Command) {
            return Callback.ExpressionBuilderDoCommand(Command);
        }

        public void GetArrayDimensions(string ArrayName, out int Rows, out int Columns, out int Depth) {
            this.Callback.GetArrayDefinition(ArrayName, out Rows, out Columns, out Depth);
        }

        public string GetArrayDefinition(string expression) {
            string answer = expression;
            if (this.Callback == null)
                return null;
            var ret = this.Callback.ShowExpressionBuilder(expression, ref answer);
            if (ret != 1)
                return null;
            return string.Format("%{0}%", answer);
        }

    }   //End class.

	
	
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	[ComVisible(false)]
	public sealed class PluginPresentationAttribute : Attribute {
		private Type ui = null;


		public Type Ui {
			get { return ui; }
			set { ui = value; }
			}


		public PluginPresentationAttribute() : base() {}
		}	//End.

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	[ComVisible(false)]
	public sealed class ActionPresentationAttribute : Attribute {
        private Type presents = null;


		public Type Presents {
			get { return presents; }
			set { presents = value; }
			}


		public ActionPresentationAttribute() : base() {}
		}	//End.
	}
