/*
 * Base UserControl for option pages that tracks whether edited values differ from the values
 * loaded. The interface calls Load, ResetToDefaults and Save reach derived code through LoadData,
 * ResetToDefaults and SaveData. While loading or resetting, init mode is on, so CheckChangedValue
 * records baselines without raising events. Afterwards each CheckChangedValue call compares the
 * new value against the stored original, adds the name to or removes it from the changed list, and
 * raises DirtyChanged. IsDirty is true while that list is non-empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.OptionDialogService {
    /// <summary>
    /// Summary description for OptionPageBase.
    /// </summary>
    public class OptionPageBase : UserControl, IOptionControl2 {

        #region Fields
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// True only inside Load and ResetToDefaults. It suppresses per-value DirtyChanged events
        /// and turns unseen names into baselines.
        /// </summary>
        private bool _initMode;
        private readonly Dictionary<string, object> _orgValues = new Dictionary<string, object>();
        /// <summary>
        /// Names whose current value differs from their entry in _orgValues. A name appears in it
        /// at most once.
        /// </summary>
        private readonly List<string> _changedValues = new List<string>();
        #endregion


        protected OptionPageBase() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #region IOptionControl2 Members
        public event EventHandler DefaultButtonChanged;
        IButtonControl IOptionControl2.DefaultButton {
            get { return DefaultButton; }
        }
        #endregion IOptionControl2 Members

        #region IOptionControl Members
        public event EventHandler DirtyChanged;

        void IOptionControl.DoLanguageChange() {
            DoLanguageChange();
        }

        void IOptionControl.FetchOptionNodeInfo( IOptionNode on ) {
            FetchOptionNodeInfo( on );
        }

        void IOptionControl.Help() {
            Help();
        }

        bool IOptionControl.IsDirty {
            get { return IsDirty; }
        }

        void IOptionControl.Load() {
            try {
                _initMode = true;
                _orgValues.Clear();
                // LoadData is expected to report each value through CheckChangedValue or
                // SaveOriginalValue so baselines are recorded. The finally block clears any
                // changes found and raises DirtyChanged once, even if LoadData throws.
                LoadData();
            }
            finally {
                _changedValues.Clear();
                _initMode = false;
                OnDirtyChanged();
            }
        }

        void IOptionControl.ResetToDefaults() {
            try {
                _initMode = true;
                // Unlike Load, this keeps the original values. Defaults that differ from the
                // loaded values therefore land in _changedValues and leave the page dirty.
                ResetToDefaults();
            }
            finally {
                _initMode = false;
                OnDirtyChanged();
            }
        }

        void IOptionControl.Save() {
            if ( !((IOptionControl) this).IsDirty ) return;

            _orgValues.Clear();
            // Originals are cleared before SaveData runs, so the next value reported for a name
            // outside init mode gets a fresh baseline. No DirtyChanged event is raised here, even
            // though IsDirty becomes false.
            SaveData();
            // Cleared only once SaveData returned, so a failed save leaves the page dirty.
            _changedValues.Clear();
        }
        #endregion


        #region Helper functions

        protected void SaveOriginalValue( string name, object data ) {
            if ( _orgValues.ContainsKey( name ) ) _orgValues[ name ] = data;
            else _orgValues.Add( name, data );
        }

        protected void CheckChangedValue( string name, object data ) {
            object oldValue;

            // data must not be null, because GetType and Equals are called on it.
            if ( !_orgValues.TryGetValue( name, out oldValue ) ) {
                if ( !_initMode ) {
                    // Outside init mode an unseen bool gets the opposite value as its baseline, so
                    // its first change reads as dirty. For example, data true stores false and the
                    // name is added to _changedValues. Any other type stores data itself and stays
                    // clean.
                    if ( data.GetType() == typeof( bool ) ) {
                        bool valueBool = !(bool) data;
                        _orgValues.Add( name, valueBool );
                        oldValue = valueBool;
                    }
                    else {
                        _orgValues.Add( name, data );
                        oldValue = data;
                    }
                }
                else {
                    // In init mode the first value seen becomes the baseline and nothing else
                    // happens.
                    _orgValues.Add( name, data );
                    return;
                }
            }

            // data.Equals compares boxed values by value. An equal value removes the name and,
            // outside init mode, raises DirtyChanged even if the name was not in the list.
            if ( data.Equals( oldValue ) ) {
                // same value --> not dirty
                if ( _changedValues.Contains( name ) ) {
                    _changedValues.Remove( name );
                }
                if ( !_initMode ) {
                    OnDirtyChanged();
                }
            }
            else {
                // changed value
                if ( _changedValues.Contains( name ) ) return;
                // The first change of a name adds it to the list and notifies listeners. A repeat
                // change returns early without another event.
                _changedValues.Add( name );
                if ( !_initMode ) {
                    OnDirtyChanged();
                }
            }

            return;
        }

        protected void OnDirtyChanged() {
            if ( DirtyChanged != null ) {
                DirtyChanged( this, EventArgs.Empty );
            }
        }
        /// <summary>
        /// Derived pages override this to expose their default button, then call
        /// OnDefaultButtonChanged after it changes so IOptionControl2 listeners read it again.
        /// </summary>
        protected virtual IButtonControl DefaultButton {
            get { return null; }
        }

        protected void OnDefaultButtonChanged() {
            if ( DefaultButtonChanged != null ) {
                DefaultButtonChanged( this, EventArgs.Empty );
            }
        }
        #endregion
 
        #region Virtual Methods
        protected virtual void DoLanguageChange() { }
    
        protected virtual void FetchOptionNodeInfo( IOptionNode on ) { }

        protected virtual void Help() { }

        /// <summary>
        /// Save checks this through the interface, so an override also decides whether SaveData
        /// runs.
        /// </summary>
        protected virtual bool IsDirty {
            get { return ( _changedValues.Count > 0 ); }
        }

        protected virtual void LoadData() {
            throw new NotImplementedException( "OptionPageBase.Load must be overwritten" );
        }

        protected virtual void ResetToDefaults() {
            throw new NotImplementedException( "OptionPageBase.ResetToDefaults must be overwritten" );
        }

        protected virtual void SaveData() {
            throw new NotImplementedException( "OptionPageBase.Save must be overwritten" );
        }
        #endregion Virtual Methods


        #region Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if ( disposing ) {
                if ( components != null ) components.Dispose();
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent() {          
            SuspendLayout();

            AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "OptionPageBase";
            Size = new System.Drawing.Size( 340, 250 );
            
            ResumeLayout( false );
        }

        #endregion Windows Form Designer generated code
        #endregion Methods		
    }
}
