/*
 * Lists six save states numbered 0 to 5, then aliases that reuse those values, so any alias
 * compares equal to its base state, such as NotSaved to UPDATED.
 */
using Quaretix.InShop.MicroCore;


namespace Quaretix.InShop.BusinessLayer
{
	public enum EnumSaveState : int
	{
		UNREAD = 0,
		INSERTED = 1,
		UPDATED = 2,
		DELETED = 3,
		FORCEDELETED = 4,
		UNCHANGED = 5,
		// Other names the callers use for the same states
		New = INSERTED, ADDED = INSERTED, Inserted = INSERTED, enNewRecord = INSERTED,
		CHANGED = UPDATED, MODIFIED = UPDATED, Modified = UPDATED, Updated = UPDATED, EDITED = UPDATED, Edited = UPDATED,
		enChanged = UPDATED, Dirty = UPDATED, ALTERED = UPDATED, CHANGED_IN_CHILD = UPDATED, ATTRIBUTES = UPDATED, SERIALIZED = UPDATED,
		EMPTY = UNREAD, Clean = UNCHANGED, ssDataReallyNotModified = UNCHANGED, NotSaved = UPDATED
	}
}
