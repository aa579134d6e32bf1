/*
 * Declares an empty class that derives from Singleton with its own type.
 */
using UnityEngine;
using System.Security.Cryptography;

public class AESEncryption : Singleton<AESEncryption>
{
}
