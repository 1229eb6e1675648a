/*
 * A two-phase job run by QueueExecutor. The start delegate returns a done check and an end action.
 * Done stays false until start has run, then asks the done check, and InvokeEndMethod runs the end
 * action at most once. Calling InvokeEndMethod before InvokeStartMethod fails, since there is no
 * start result yet.
 */
using System;
using UnityEngine;

namespace DavinciConnector {
    public class QueueJob {
        private Func<QueueJobStartMethodReturn> startMethod;
        private QueueJobStartMethodReturn startMethodReturn;

        public QueueJob(Func<QueueJobStartMethodReturn> startMethod) {
            this.startMethod = startMethod;
        }

        public bool InvokedStartMethod { get; private set; }

        public bool InvokedEndMethod { get; private set; }

        public bool Done { 
            get {
                if (startMethodReturn == null) {
                    return false;
                }
                return startMethodReturn.DoneMethod();
            } 
        }

        public void InvokeStartMethod() {
            if (InvokedStartMethod == true) {
                return;
            }
            // The flag is set only after start returns, so a start that throws can be invoked
            // again.
            startMethodReturn = startMethod();
            InvokedStartMethod = true;
        }

        public void InvokeEndMethod() {
            if (InvokedEndMethod == true) {
                return;
            }
            startMethodReturn.EndMethod();
            InvokedEndMethod = true;
        }

        public class QueueJobStartMethodReturn
        {
            public QueueJobStartMethodReturn (Func<bool> doneMethod, FuncVoid endMethod) {
                this.DoneMethod = doneMethod;
                this.EndMethod = endMethod;
            }

            public FuncVoid EndMethod { get; private set; }

            public Func<bool> DoneMethod { get; private set; }
        }
    }
}
