/*
 * Shows a window that cannot be closed while InitUtil.check runs on a background thread started by
 * the constructor, then notifies the static OnInit subscribers with true and this window.
 * Subscribers are responsible for whatever happens to the window next.
 */
using System;
using System.ComponentModel;
using System.Threading;
using MahApps.Metro.Controls;
using britenex.Utils;
using System.Windows;

namespace britenex.Content.pub {
    /// <summary>
    /// InitRead.xaml 的交互逻辑
    /// </summary>
    public partial class InitRead : MetroWindow {
        public delegate void InitDelegate(bool isOk, Window win);

        private static InitDelegate onInit;

        /// <summary>
        /// Add and remove use a compare-and-swap retry loop, so a concurrent subscription that
        /// changes onInit between the read and CompareExchange is retried against the newer list
        /// instead of being lost.
        /// </summary>
        public static event InitDelegate OnInit {
            add {
                InitDelegate current = onInit;
                while (true) {
                    var previous = current;
                    var combined = (InitDelegate)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref onInit, combined, previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
            remove {
                InitDelegate current = onInit;
                while (true) {
                    var previous = current;
                    var reduced = (InitDelegate)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref onInit, reduced, previous);
                    if (current == previous) {
                        break;
                    }
                }
            }
        }

        public InitRead() {
            InitializeComponent();
            Thread thread = new Thread(check) {
                IsBackground = true
            };
            thread.Start();
            Show();
        }

        /// <summary>
        /// Handlers run on the background thread, and isOk is always true here. A handler added
        /// after this point is never called for this window.
        /// </summary>
        private void check() {
            InitUtil.check();
            if (onInit != null) {
                onInit(true, this);
            }
        }

        private void InitRead_OnClosing(object sender, CancelEventArgs e) {
            // Cancelling every close request keeps the window open while this handler is attached.
            e.Cancel = true;
        }
    }
}
