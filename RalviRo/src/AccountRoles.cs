using System;

namespace RalviRo
{
	/// <summary>
	/// Flags: roles combine, e.g. User | Moderator is 3; None is 0 and must stay zero.
	/// </summary>
	[Flags]
	public enum AccountRoles
	{
		/// <summary>
		/// No role at all
		/// </summary>
		None = 0,

		/// <summary>
		/// Standard role.
		/// </summary>
		User = 1 << 0,

		/// <summary>
		/// Moderator role
		/// </summary>
		Moderator = 1 << 1,

		/// <summary>
		/// Administrator role
		/// </summary>
		Administrator = 1 << 2
	}

	/// <summary>
	/// Members are numbered in declaration order from 0; reordering changes the stored numbers.
	/// </summary>
	public enum AccountStatus
	{
		/// <summary>
		/// The account is closed.
		/// </summary>
		Closed,

		/// <summary>
		/// The account is restricted by the account holder.
		/// </summary>
		Restricted,

		/// <summary>
		/// The account is not restrticted by the account holder.
		/// </summary>
		Standard,

		/// <summary>
		/// The account is privileged.
		/// </summary>
		Privileged,

		/// <summary>
		/// The account is VIP.
		/// </summary>
		Vip
	}
}
