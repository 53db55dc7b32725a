/*
 * Routes each published message to every handler registered for its type, through one shared
 * instance created on first use. The constructor gives every message type an empty list up front,
 * so the other methods can index the dictionary directly. Handlers run in the order they were
 * added.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using Assets.Utilities.MessageBus;

namespace Assets.Utilities.MessageBus
{
    public class MessageBus
    {

        #region Private Members

        private static MessageBus                                      _instance;
        /// <summary>
        /// The constructor fills one list per enum value, and no key is added or removed afterward.
        /// </summary>
        private Dictionary<Message.MessageType, List<ProcessMessage>>  MessageHandlers;  

        #endregion

        private MessageBus()
        {
            MessageHandlers = new Dictionary<Message.MessageType, List<ProcessMessage>>();
            foreach(Message.MessageType MessageType in Enum.GetValues(typeof(Message.MessageType)))
            {
                MessageHandlers[MessageType] = new List<ProcessMessage>();
            }
        }

        #region Public Members

        public static MessageBus Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = new MessageBus();
                }
                return _instance;
            }
        }

        public void PublishMessage(Message message)
        {
            Logger.Log("MessageBus", "PublishMessage", "Publishing Message: " + message.Type, Logger.Level.Verbose);
            List<ProcessMessage> MessageProcessors = MessageHandlers[message.Type];
            // Count is read on every pass, so a handler added for this type during publishing is
            // also called in this pass. A handler removed during a call shifts the ones after it
            // down, so the list is then gone over again from the start, passing those already called.
            HashSet<ProcessMessage> called = new HashSet<ProcessMessage>();
            for(int i = 0; i < MessageProcessors.Count(); i++)
            {
                ProcessMessage processor = MessageProcessors[i];
                if(!called.Add(processor))
                {
                    continue;
                }
                processor(message);
                if(i >= MessageProcessors.Count() || MessageProcessors[i] != processor)
                {
                    i = -1;
                }
            }
            Logger.Log("MessageBus", "PublishMessage", "End", Logger.Level.Verbose);
        }

        public delegate void ProcessMessage(Message message);

        public void AddReceiver(Message.MessageType type, ProcessMessage processor)
        {
            // Delegate equality compares method and target, so adding the same method of the same
            // object twice leaves one entry.
            if(!MessageHandlers[type].Contains(processor))
            {
                MessageHandlers[type].Add(processor);
            }
        }

        #endregion

        internal void RemoveReceiver(Message.MessageType messageType, ProcessMessage MessageProcessor)
        {
            if(MessageHandlers.ContainsKey(messageType) && MessageHandlers[messageType].Contains(MessageProcessor))
            {
                MessageHandlers[messageType].Remove(MessageProcessor);
            }
        }

        internal void Reset()
        {
            foreach(KeyValuePair<Message.MessageType, List<ProcessMessage>> entry in MessageHandlers)
            {
                // Empties each list but keeps its key, so a later publish finds an empty list
                // rather than a missing one.
                entry.Value.RemoveRange(0, entry.Value.Count());
            }
        }
    }
}
