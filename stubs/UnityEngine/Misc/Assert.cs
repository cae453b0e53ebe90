// Stand-in for UnityEngine.Assertions: checks that report a failed assertion through the log,
// or throw AssertionException when raiseExceptions is set, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        private readonly string m_UserMessage;

        public AssertionException(string message, string userMessage) : base(message)
        {
            m_UserMessage = userMessage;
        }

        public override string Message
        {
            get
            {
                string message = base.Message;
                if (m_UserMessage != null)
                {
                    message = message + "\n" + m_UserMessage;
                }
                return message;
            }
        }
    }

    /// <summary>
    /// These checks always run here. Unity marks its Assert methods with
    /// Conditional("UNITY_ASSERTIONS"), so in builds without that symbol, such as non-development
    /// player builds, the calls and their argument expressions are removed.
    /// </summary>
    public static class Assert
    {
        public static bool raiseExceptions = false;

        private static void Fail(string message, string userMessage)
        {
            if (raiseExceptions)
            {
                throw new AssertionException(message, userMessage);
            }
            string text = "Assertion failed. " + message;
            if (userMessage != null)
            {
                text = text + "\n" + userMessage;
            }
            Debug.LogAssertion(text);
        }

        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition)
            {
                Fail("Value was False", message);
            }
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition)
            {
                Fail("Value was True", message);
            }
        }

        // A destroyed engine object counts as null, through its == operator.
        public static void IsNull<T>(T value, string message = null) where T : class
        {
            if (!IsNullValue(value))
            {
                Fail("Value was not Null", message);
            }
        }

        public static void IsNotNull<T>(T value, string message = null) where T : class
        {
            if (IsNullValue(value))
            {
                Fail("Value was Null", message);
            }
        }

        private static bool IsNullValue(object value)
        {
            if (value is Object unityObject)
            {
                return unityObject == null;
            }
            return value == null;
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
            }
        }

        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
            }
        }
    }
}
