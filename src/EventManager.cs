/*
 * Runs field events one at a time. Requests wait in a first-in, first-out list, while the running
 * event and its child events sit on a stack. Each event is a coroutine from IEvent.EventUpdate,
 * stepped once per Update. The top of the stack runs first, so a child finishes before its parent
 * resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EventManager {
    List<IEvent> RequestList = new List<IEvent>();
    Stack<CurrentEventData> CurrentEventStack = new Stack<CurrentEventData>();
    List<EventBase> EventList = new List<EventBase>();
    public bool IsFinish { get; private set; }

    public void Update(bool isPause, bool isUpdateBaseObject) {
        if(IsFinish) return;
        if(isUpdateBaseObject) {
            foreach(var ev in EventList) {
                if(ev != null && isPause == false) ev.EventBaseUpdate();
            }
        }

        if(!IsInEvent) {
            EventCheck();
        }

        if(IsInEvent) {
            UpdateEvent(isPause);
        }
    }

    public class CurrentEventData {
        public IEvent ev;
        public IEnumerator updater;
    }

    public bool IsInEvent { get; private set; }
    public bool HaveEvent { get { return CurrentEventStack.Count != 0 || RequestList.Count != 0; } }
    public int HaveEventCount { get { return CurrentEventStack.Count + RequestList.Count; } }
    public CurrentEventData CurrentEvent { get { return CurrentEventStack.Count == 0 ? null : CurrentEventStack.Peek(); } }

    public void RegistEvent(EventBase ev) {
        EventList.Add(ev);
    }

    public void EventRequest(IEvent requestEvent) {
        RequestList.Add(requestEvent);
    }

    /// <summary>
    /// カレント呼び出し時に呼び出される
    /// </summary>
    public void ReserveEvent(IEvent requestEvent) {
        RequestList.Add(requestEvent);
    }

    /// <summary>
    /// 現在のイベントの子イベントを設定する（予約の場合カレント終了後に開始）
    /// </summary>
    public void SetChildEvent(IEvent requestEvent) {
        // Pushes directly onto the stack without touching IsInEvent, so the child is stepped only
        // while an event is already running.
        SetCurrentEvent(requestEvent);
    }

    private void UpdateEvent(bool isPause) {
        if(CurrentEventStack.Count <= 0) return;

        // Events that do not disable pause are not stepped while the game is paused.
        if(CurrentEvent.ev.DisablePause == false && isPause) return;

        if(CurrentEvent.updater.MoveNext() == false) {
            CurrentEvent.ev.IsFinish = true;
            CurrentEventStack.Pop();
            IsInEvent = 0 < CurrentEventStack.Count;
            if(IsInEvent == false) {
                // When the last event ends, the next request starts and takes its first step in
                // the same call, so no frame passes idle between events.
                EventCheck();
                if(IsInEvent) {
                    CurrentEvent.updater.MoveNext();
                }
            }
        }
    }

    private void EventCheck() {
        if(0 < RequestList.Count) {
            // Only the oldest request starts; the rest wait until the stack is empty again.
            SetCurrentEvent(RequestList[0]);
            RequestList.RemoveAt(0);
            IsInEvent = true;
        }
    }

    private void SetCurrentEvent(IEvent ev) {
        var eventData = new CurrentEventData();
        eventData.ev = ev;
        eventData.updater = eventData.ev.EventUpdate();
        CurrentEventStack.Push(eventData);
    }
}
