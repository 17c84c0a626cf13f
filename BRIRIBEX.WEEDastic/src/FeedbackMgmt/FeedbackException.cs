/*
 * Marks a failed feedback email send; the feedback view models throw it from the send callback and
 * catch it to show an alert.
 */
using System;

namespace BRIRIBEX.WEEDastic.FeedbackMgmt
{
    public class FeedbackException : Exception
    {
        public FeedbackException()
        {
        }
    }
}
