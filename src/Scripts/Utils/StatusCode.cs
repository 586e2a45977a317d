/*
 * Holds six-digit status codes as named string constants.
 */
using UnityEngine;

namespace Ha
{
    public class StatusCode
    {
        public const string Successed = "000000";
        public const string Failed = "100000";
        public const string UserNameExist = "120001";
        public const string ErrorParameter = "120002";
    }
}
