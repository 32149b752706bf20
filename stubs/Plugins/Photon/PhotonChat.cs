// Stand-in for Photon Chat (ChatClient, ChatChannel, IChatClientListener, ChatState): every client in the process shares one in-process chat server; Service() delivers what arrived.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState { Uninitialized, ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnecting, Disconnected }

    public interface IChatClientListener
    {
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class ChatChannel
    {
        public readonly string Name;
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();
        public int MessageLimit = 100;

        public ChatChannel(string name) { Name = name; }

        internal void Add(string sender, object message)
        {
            Senders.Add(sender);
            Messages.Add(message);
            if (Messages.Count > MessageLimit)
            {
                Senders.RemoveAt(0);
                Messages.RemoveAt(0);
            }
        }
    }

    public class ChatClient
    {
        const int StatusOffline = 0, StatusOnline = 2;

        // ---- the in-process chat server ----
        static readonly Dictionary<string, ChatClient> users = new Dictionary<string, ChatClient>();
        static readonly Dictionary<string, ChatChannel> history = new Dictionary<string, ChatChannel>();
        static readonly Dictionary<string, KeyValuePair<int, object>> statuses = new Dictionary<string, KeyValuePair<int, object>>();

        readonly IChatClientListener listener;
        readonly List<Action> incoming = new List<Action>();
        readonly HashSet<string> friends = new HashSet<string>();
        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
            State = ChatState.Uninitialized;
        }

        public string UserId { get; private set; }
        public ChatState State { get; private set; }
        public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

        /// <summary>
        /// The appId and appVersion arguments are ignored in this stub, so any values connect and
        /// no authentication against the Photon name server takes place, unlike the real Photon
        /// Chat client, which uses them to authenticate the app.
        /// </summary>
        public bool Connect(string appId, string appVersion, string userId)
        {
            if (string.IsNullOrEmpty(userId) || CanChat) return false;
            UserId = userId;
            SetState(ChatState.ConnectingToFrontEnd);
            incoming.Add(() =>
            {
                ChatClient other;
                if (users.TryGetValue(UserId, out other) && other != this) other.Drop();
                users[UserId] = this;
                SetState(ChatState.ConnectedToFrontEnd);
                listener.OnConnected();
                SetStatus(UserId, StatusOnline, null);
            });
            return true;
        }

        /// <summary>Delivers to the listener what arrived since the last call.</summary>
        public void Service()
        {
            Action[] batch = incoming.ToArray();
            incoming.Clear();
            foreach (Action a in batch) a();
        }

        public void Disconnect()
        {
            if (State == ChatState.Disconnected || State == ChatState.Uninitialized) return;
            SetState(ChatState.Disconnecting);
            incoming.Add(() => { Drop(); listener.OnDisconnected(); });
        }

        void Drop()
        {
            ChatClient me;
            if (UserId != null && users.TryGetValue(UserId, out me) && me == this)
            {
                users.Remove(UserId);
                SetStatus(UserId, StatusOffline, null);
            }
            PublicChannels.Clear();
            SetState(ChatState.Disconnected);
        }

        void SetState(ChatState s)
        {
            State = s;
            listener.OnChatStateChange(s);
        }

        bool Online { get { ChatClient me; return CanChat && users.TryGetValue(UserId, out me) && me == this; } }

        public bool Subscribe(string[] channels, int messagesFromHistory = 0)
        {
            if (!Online || channels == null) return false;
            string[] subscribed = channels.ToArray();
            incoming.Add(() => listener.OnSubscribed(subscribed, subscribed.Select(c => true).ToArray()));
            foreach (string name in channels)
            {
                if (!history.ContainsKey(name)) history[name] = new ChatChannel(name);
                ChatChannel ch = new ChatChannel(name);
                PublicChannels[name] = ch;
                ChatChannel h = history[name];
                int skip = messagesFromHistory < 0 ? 0 : Math.Max(0, h.Messages.Count - messagesFromHistory);
                string[] senders = h.Senders.Skip(skip).ToArray();
                object[] messages = h.Messages.Skip(skip).ToArray();
                if (messages.Length > 0)
                    incoming.Add(() => { for (int i = 0; i < messages.Length; i++) ch.Add(senders[i], messages[i]); listener.OnGetMessages(name, senders, messages); });
            }
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!Online || channels == null) return false;
            foreach (string name in channels) PublicChannels.Remove(name);
            string[] gone = channels.ToArray();
            incoming.Add(() => listener.OnUnsubscribed(gone));
            return true;
        }

        /// <summary>Every client subscribed to the channel gets the message, this one included.</summary>
        public bool PublishMessage(string channelName, object message)
        {
            if (!Online || string.IsNullOrEmpty(channelName)) return false;
            if (!history.ContainsKey(channelName)) history[channelName] = new ChatChannel(channelName);
            history[channelName].Add(UserId, message);
            string sender = UserId;
            foreach (ChatClient c in users.Values.ToArray())
            {
                ChatChannel ch;
                if (!c.PublicChannels.TryGetValue(channelName, out ch)) continue;
                ChatClient target = c;
                c.incoming.Add(() => { ch.Add(sender, message); target.listener.OnGetMessages(channelName, new[] { sender }, new[] { message }); });
            }
            return true;
        }

        /// <summary>The target gets it if connected; the sender gets the echo, as Photon does.</summary>
        public bool SendPrivateMessage(string target, object message)
        {
            if (!Online || string.IsNullOrEmpty(target)) return false;
            string sender = UserId;
            ChatClient to;
            if (users.TryGetValue(target, out to) && to != this) to.DeliverPrivate(sender, message, target + ":" + sender);
            DeliverPrivate(sender, message, sender + ":" + target);
            return true;
        }

        void DeliverPrivate(string sender, object message, string channelName)
        {
            incoming.Add(() => listener.OnPrivateMessage(sender, message, channelName));
        }

        /// <summary>Everyone who has this user as a friend gets OnStatusUpdate.</summary>
        public bool SetOnlineStatus(int status, object message = null)
        {
            if (!Online) return false;
            SetStatus(UserId, status, message);
            return true;
        }

        static void SetStatus(string user, int status, object message)
        {
            statuses[user] = new KeyValuePair<int, object>(status, message);
            foreach (ChatClient c in users.Values.ToArray())
                if (c.friends.Contains(user)) c.incoming.Add(() => c.listener.OnStatusUpdate(user, status, true, message));
        }

        /// <summary>Adds friends; the status of each one that is connected comes back through OnStatusUpdate.</summary>
        public bool AddFriends(string[] friendsToAdd)
        {
            if (!Online || friendsToAdd == null) return false;
            foreach (string f in friendsToAdd)
            {
                if (!friends.Add(f)) continue;
                KeyValuePair<int, object> st;
                if (users.ContainsKey(f) && statuses.TryGetValue(f, out st))
                {
                    string user = f;
                    incoming.Add(() => listener.OnStatusUpdate(user, st.Key, true, st.Value));
                }
            }
            return true;
        }

        public bool RemoveFriends(string[] friendsToRemove)
        {
            if (!Online || friendsToRemove == null) return false;
            foreach (string f in friendsToRemove) friends.Remove(f);
            return true;
        }

        internal static void ResetCloud()
        {
            users.Clear();
            history.Clear();
            statuses.Clear();
        }
    }
}
