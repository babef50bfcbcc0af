/*
 * Runs coroutines by name on the Schedule component of GameRoot.RootGameObject, so that they go
 * on while windows and actors come and go. A dispatch under a name that is still running stops
 * the old one first. onStart runs before the routine's first step and onEnd after its last; a
 * stopped routine does not reach onEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/** 协程服务：按名字启动和停止协程 */
public class Coroutine {

    class Service {
        public UnityEngine.Coroutine mHandle;
        public bool mStopped;
    }

    static Dictionary<string, Service> mServices = new Dictionary<string, Service>();

    public static void DispatchService(IEnumerator routine, Action onStart, Action onEnd, string name) {
        StopCoroutine(name);
        Service service = new Service();
        mServices.Add(name, service);
        Schedule schedule = GameRoot.RootGameObject.GetComponent<Schedule>();
        service.mHandle = schedule.StartCoroutine(Run(routine, service, onStart, onEnd, name));
    }

    public static void StopCoroutine(string name) {
        Service service;
        if (!mServices.TryGetValue(name, out service)) {
            return;
        }
        mServices.Remove(name);
        // A routine that stops itself finishes its current step and is not resumed.
        service.mStopped = true;
        if (service.mHandle != null) {
            GameRoot.RootGameObject.GetComponent<Schedule>().StopCoroutine(service.mHandle);
        }
    }

    static IEnumerator Run(IEnumerator routine, Service service, Action onStart, Action onEnd, string name) {
        if (onStart != null) {
            onStart();
        }
        while (routine.MoveNext() && !service.mStopped) {
            yield return routine.Current;
        }
        if (service.mStopped) {
            yield break;
        }
        mServices.Remove(name);
        if (onEnd != null) {
            onEnd();
        }
    }
}
