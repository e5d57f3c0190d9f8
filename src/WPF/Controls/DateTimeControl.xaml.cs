/*
 * A user control that offers preset date-time expressions from a context menu and writes the
 * chosen one into the bound DateTimeBinder. The constructor fills a name-to-expression dictionary
 * and the menu together through AddExpression, so menu order follows call order. A button click
 * opens the button's menu. A menu click looks up the clicked header and, unless it is the
 * separator marker, sets the binder's expression and HasExpression flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AutoMate.Plugins.Utilities;
using ActiproSoftware.Windows.Controls.Editors;
using System.Runtime.InteropServices; 

namespace AutoMate.Plugins.UI.WPF.Controls
{
    /// <summary>
    /// Interaction logic for DateTimeControl.xaml
    /// </summary>
    [ComVisible(false)]
    public partial class DateTimeControl : UserControl
    {
        /// <summary>
        /// Keyed by menu header text. Every separator overwrites the shared "-" key, so that key
        /// holds one entry however many separators exist.
        /// </summary>
        private Dictionary<string, string> m_Expressions = new Dictionary<string, string>();
        public DateTimeControl()
        {
            this.InitializeComponent();
            this.PopulateInitialExpressionDictionary();  
        }

        public DateTimeBinder Binder
        {
            set { this.DataContext = value; }
            get { return this.DataContext as DateTimeBinder; }
        }

        public void AddExpression(string name, string expression)
        {
            // Removing first means the Add below never throws on a duplicate name: re-adding "Now"
            // replaces its expression but adds no second menu item, because the name was already
            // known.
            bool known = m_Expressions.Remove(name);

            // Each "-" appends a separator, even if one was added before.
            if (name.Equals("-"))
            {
                this.contextMenu.Items.Add(new Separator());
            }
            else if (!known)
            {
                this.contextMenu.Items.Add(name);
            }   
            
            this.m_Expressions.Add(name, expression);
        }

        private void PopulateInitialExpressionDictionary()
        {
            AddExpression("Now", "%Now()%");
            AddExpression("-", "-");
            AddExpression("Last 30 Seconds", "%DateAdd( \"s\", -30, CStr( Now() ))%");
            AddExpression("Last 30 Minutes", "%DateAdd( \"n\", -30, CStr( Now() ))%");
            AddExpression("Last 24 Hours", "%DateAdd( \"h\", -24, CStr( Now() ))%");
            AddExpression("Last 30 Days", "%DateAdd( \"d\", -30, CStr( Now() ))%");
            AddExpression("Last 12 Months", "%DateAdd( \"m\", -12, CStr( Now() ))%");
            AddExpression("Last 5 Years", "%DateAdd( \"yyyy\", -5, CStr( Now() ))%");
            AddExpression("-", "-");
            AddExpression("Next 30 Seconds", "%DateAdd( \"s\", 30, CStr( Now() ))%");
            AddExpression("Next 30 Minutes", "%DateAdd( \"n\", 30, CStr( Now() ))%");
            AddExpression("Next 24 Hours", "%DateAdd( \"h\", 24, CStr( Now() ))%");
            AddExpression("Next 30 Days", "%DateAdd( \"d\", 30, CStr( Now() ))%");
            AddExpression("Next 12 Months", "%DateAdd( \"m\", 12, CStr( Now() ))%");
            AddExpression("Next 5 Years", "%DateAdd( \"yyyy\", 5, CStr( Now() ))%");
        }

        /// <summary>
        /// The header string is the dictionary key; a header that is not in the dictionary leaves
        /// the binder untouched.
        /// </summary>
        private void contextMenu_Click(object sender, RoutedEventArgs e)
        {
            string name = (e.OriginalSource as MenuItem).Header.ToString();
            string value = string.Empty;

            if (this.m_Expressions.TryGetValue(name, out value))
            {
                if (value != "-")
                {
                    this.Binder.Expression = value;
                    this.Binder.HasExpression = true;
                }   
            }
 
        }

        private void btnCustom_Clicked(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button != null && button.ContextMenu != null)
            {
                // The button is set as the placement target before the menu opens, so the menu
                // appears next to it.
                button.ContextMenu.PlacementTarget = button;
                button.ContextMenu.IsOpen = true;
            }
        }

    }
}
