/*
 * Routes natively callable static entry points to one shared DMWatcher, which is created on first
 * use. Each entry point converts its integer access code to AccessType with a plain cast, passes
 * the pointer on unchanged, and returns whatever the watcher reports. The watcher is also reset
 * whenever the initializer raises its Reset event.
 */
using System;
using System.Collections.Generic;
using Soldemex.Legacy.NativeAccess.NativeAPI;

namespace Soldemex.Debugging.DM.NativeAPI
{
	internal class DMWatcherAPI
	{
		/// <summary>
		/// The static constructor runs before any member of this class is first used, so the Reset
		/// subscription exists before any watcher is created.
		/// </summary>
		static DMWatcherAPI()
		{
			GartaVia.DotSoldemexInitializer.Reset += Reset;
		}

		private static DMWatcher g_bigBrother;
		/// <summary>
		/// Every entry point below goes through this property, including Reset. A Reset arriving
		/// before any other call therefore creates the watcher and then resets it.
		/// </summary>
		private static DMWatcher Watcher
		{
			get
			{
				if (g_bigBrother == null)
					g_bigBrother = new DMWatcher();
				return g_bigBrother;
			}
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void Add(Soldemex.Legacy.SoldemexPointer referenceNumber, int accessType)
		{
			// An int that matches no AccessType member still casts without error and reaches the
			// watcher as an undefined enum value.
			Watcher.Add(referenceNumber, (AccessType)accessType);
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void Remove(Soldemex.Legacy.SoldemexPointer referenceNumber)
		{
			Watcher.Remove(referenceNumber);
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static Boolean CheckAccessRight(Soldemex.Legacy.SoldemexPointer referenceNumber, int accessType)
		{
			return Watcher.CheckAccessRight(referenceNumber, (AccessType)accessType);
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void AddAccessRight(Soldemex.Legacy.SoldemexPointer referenceNumber, int accessType)
		{
			Watcher.AddAccessRight(referenceNumber, (AccessType)accessType);
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void RemoveAccessRight(Soldemex.Legacy.SoldemexPointer referenceNumber, int accessType)
		{
			Watcher.RemoveAccessRight(referenceNumber, (AccessType)accessType);
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void SetAccessRight(Soldemex.Legacy.SoldemexPointer referenceNumber, int accessType)
		{
			Watcher.SetAccessRight(referenceNumber, (AccessType)accessType);
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void ClearAccessRights(Soldemex.Legacy.SoldemexPointer referenceNumber)
		{
			Watcher.ClearAccessRights(referenceNumber);
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static Boolean IsWatched(Soldemex.Legacy.SoldemexPointer referenceNumber)
		{
			return Watcher.IsWatched(referenceNumber);
		}

		[Soldemex.Legacy.NativeAccess.NativeAPI.NativeAccessible]
		public static void Reset()
		{
			Watcher.Reset();
		}
	}
}
