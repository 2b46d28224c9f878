/*
 * Queues notifications to be shown after a number of script ticks. Any code may call the static
 * ShowDelayedNotification. This script's Tick handler counts each entry down and shows it through
 * LORLAVONative.ShowNotification when it reaches zero.
 */
using System;
using System.Collections.Generic;
using GTA;
using GTA.Native;
using GTA.Math;
using valsatro.GUI;

namespace valsatro.GarageMod
{  
    class NotificationManager : Script
    {
        public class DelayedNotification
        {
            public int Delay;
            public string message;
            public string messageTitle;
            public bool Blinking;
            public string txdEntry;
            public string txdDict;
            public int notificationType = 0;
        }

        public static List<DelayedNotification> notifications = new List<DelayedNotification>();

        public static void ShowDelayedNotification(int delay, string message, string messageTitle, bool blinking, string txdEntry, string txdDict, int notificationType = 0)
        {
            // The shared static list is locked both here and in OnTick, so an add cannot
            // interleave with the tick's scan and removal.
            lock (notifications)
            {
                notifications.Add(new DelayedNotification()
                {
                    Delay = delay,
                    message = message,
                    messageTitle = messageTitle,
                    Blinking = blinking,
                    txdEntry = txdEntry,
                    txdDict = txdDict,
                    notificationType = notificationType
                });
            }
        }

        public NotificationManager()
        {
            Tick += OnTick;
        }

        void OnTick(object sender, EventArgs e)
        {
            List<DelayedNotification> toRemove = new List<DelayedNotification>();
            lock (notifications)
            {
                foreach (DelayedNotification n in notifications)
                {
                    // The check comes before the decrement. A delay of 300 is shown on the 301st
                    // tick after queuing, and a delay of 0 on the next tick.
                    if (n.Delay == 0)
                    {
                        LORLAVONative.ShowNotification(n.message, n.messageTitle, n.Blinking, n.txdEntry, n.txdDict, n.notificationType);
                        // Shown entries are collected and removed after the loop, because removing
                        // from a List during foreach throws InvalidOperationException.
                        toRemove.Add(n);
                    }
                    n.Delay--;
                }

                //Remove the ones displayed
                foreach (DelayedNotification n in toRemove)
                {
                    notifications.Remove(n);
                }
            }
        }
    }
}
