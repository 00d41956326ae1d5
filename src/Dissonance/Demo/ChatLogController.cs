/*
 * Shows chat messages received through the comms object as a fading log panel. Each message
 * becomes an inactive Text row queued behind the earlier ones. Update reveals queued rows in
 * order, keeps the panel scrolled to the bottom and fades the panel's CanvasGroup out once the
 * time set by ShowFor has run down. ShowFor is called at start and on each new message; it resets
 * the countdown, restores full opacity and stamps the time the scroll check measures from.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Dissonance.Demo
{
    public class ChatLogController
        : MonoBehaviour
    {
        /// <summary>
        /// Wraps one message row. IsVisible flips once Show has activated the row, and Update uses
        /// it to find the next row to reveal.
        /// </summary>
        private class ChatLogEntry
        {
            private readonly Text _text;
            private readonly RectTransform _transform;

            private float _heightRaw;

            [NotNull] public RectTransform Row => _transform;

            [NotNull] public GameObject RowObject => _text.gameObject;

            public bool IsFaded { get; private set; }

            public bool IsVisible { get;private set; }

            public ChatLogEntry([NotNull] Text text)
            {
                _text = text;
                _transform = text.GetComponent<RectTransform>();

                _heightRaw = text.preferredHeight + 10;
            }

            public void Show()
            {
                IsVisible = true;
                _text.gameObject.SetActive(true);
            }

            public void Hide()
            {
                IsFaded = true;
            }
        }
        
        public DissonanceComms Comms;

        private GameObject _log;
        private CanvasGroup _alpha;

        private float _delay;

        private readonly Queue<ChatLogEntry> _list = new Queue<ChatLogEntry>();

        public bool IsLogVisible { get; set; }

        private DateTime _fadedIn;

        //Called as MonoBehaviour is initialized
        public void Start()
        {
            _log = gameObject.transform.Find("Panel/Log").gameObject;
            _alpha = GetComponent<CanvasGroup>();

            // Paired with the removal in OnDestroy so the comms object holds no handler for a
            // destroyed log.
            Comms.ProcessingChatMessage += OnMessageReceived;

            ShowFor(TimeSpan.FromSeconds(6));
        }

        public void OnDestroy()
        {
            Comms.ProcessingChatMessage -= OnMessageReceived;
        }

        private void OnMessageReceived(ChatMessage obj)
        {
            AddMessage(string.Format("[{0}]: {1}", obj.SenderNickname, obj.Message), Color.white);
        }

        public void AddMessage(string message, Color color)
        {
            var text = new GameObject("Message").AddComponent<Text>();
            text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            // Rows start inactive and are activated only by Update's reveal loop, in queue order.
            text.gameObject.SetActive(false);

            text.text = message;
            text.color = color;

            text.transform.SetParent(_log.transform);

            var entry = new ChatLogEntry(text);
            _list.Enqueue(entry);

            ShowFor(TimeSpan.FromSeconds(10));
        }

        // Update is called once per frame
        public void Update()
        {
            _delay = Mathf.Max(0, _delay - Time.deltaTime);
            // Alpha drops by 4 per second (1 / 0.25), so full opacity fades out in a quarter
            // second once the delay reaches zero. While IsLogVisible is set, the floor of 1 holds
            // the panel fully visible.
            if (_delay <= 0 || IsLogVisible)
                _alpha.alpha = Mathf.Max(_alpha.alpha - (Time.deltaTime / 0.25f), IsLogVisible ? 1f : 0f);
            
            //Run through entries seeing if they're done expanding - in which case we can start the next one
            foreach (var entry in _list)
            {
                if (entry.IsVisible)
                    continue;
                // A hidden row whose scale isn't exactly one stops the loop, so every row behind
                // it stays hidden too.
                if (entry.Row.localScale != Vector3.one)
                    break;
                entry.Show();
            }

            //Scroll down as text gets added - adjust 5ms after the text is added to account for characters being animated behind the scenes
            if (_list.Count > 0 && (DateTime.Now - _fadedIn).TotalMilliseconds > 5)
            {
                var v = ((RectTransform) _log.transform).anchoredPosition;
                v.y = ((RectTransform) _log.transform).rect.height;
                ((RectTransform) _log.transform).anchoredPosition = v;
            }
        }

        public void ShowFor(TimeSpan duration)
        {
            _delay = (float) duration.TotalSeconds;
            _alpha.alpha = 1;
            _fadedIn = DateTime.Now;
        }
    }
}
