/*
 * Enumerates connection-manager strategies; the values run 0 to 4 in sequence and are not bit
 * flags.
 */
namespace SQLServices.TransMgr {
	public enum ConnectionMgrType {
		OptimisticConnMgr			=	0x00,
		PessimisticConnMgr		=	0x01,
        StrictConnMgr				=   0x02,
		CommitTransactionConnMgr	=	0x03,
		RollbackTransactionConnMgr	=   0x04
	}
}
