/*
 * Pins the names and numbers of the library's enums. Result codes and ECScanBus results convert to
 * the same ECError members. The upper 16 bits of a notification code give its range. State and job
 * enums convert into each other by value. Mailbox, object-dictionary, frame and slave-info members
 * keep their values, including those that count on from an explicit value.
 */
using EcMasterDotNet;
using Xunit;

namespace EcMasterDotNet.Tests
{
	public class CodeTests
	{
		[Fact]
		public void ResultCodesReadAsECErrorAndScanBusResultsShareThem()
		{
			// Unchecked casts give the negative int with these bits, the form ECError members of
			// this size take.
			Assert.Equal("EC_NOTSUPPORTED", ((ECError)unchecked((int)0x98110001)).ToString());
			Assert.Equal("EC_ERROR", ((ECError)unchecked((int)0x98110000)).ToString());
			Assert.Equal("EMRAS_ERROR", ((ECError)unchecked((int)0x98110180)).ToString());
			// Each ECScanBus result cast to ECError has the same value as the named ECError
			// member.
			Assert.Equal(ECError.EC_CONFIGDATAREAD, (ECError)ECScanBus.UNKNOWN);
			Assert.Equal(ECError.EC_BUSCONFIG_MISMATCH, (ECError)ECScanBus.BUSCONFIG_MISMATCH);
			Assert.Equal(ECError.EC_NOTREADY, (ECError)ECScanBus.NOTREADY);
			Assert.Equal(ECError.EC_BUSY, (ECError)ECScanBus.BUSY);
			Assert.Equal(ECError.EC_NOERROR, (ECError)ECScanBus.SUCCESS);
		}

		[Fact]
		public void NotificationCodesFallIntoRangesByTheirUpperBits()
		{
			// Shifting by 16 keeps only the range: 65546 is 0x1000A, range 1, and is
			// FRAME_RESPONSE_ERROR as the name check below shows.
			Assert.Equal(1, (int)DN_NotifyCode.FRAME_RESPONSE_ERROR >> 16);
			Assert.Equal(2, (int)DN_NotifyCode.MBOXRCV >> 16);
			Assert.Equal(3, (int)DN_NotifyCode.SB_MISMATCH >> 16);
			Assert.Equal(4, (int)DN_NotifyCode.HC_TOPOCHGDONE >> 16);
			Assert.Equal(0, (int)DN_NotifyCode.STATECHANGED >> 16);
			Assert.Equal("FRAME_RESPONSE_ERROR", ((DN_NotifyCode)65546).ToString());
			Assert.Equal(DN_NotifyType.EUnknown, default(DN_NotifyType));
			Assert.Equal(6, (int)DN_NotifyType.EApp);
			Assert.Equal(0x10, (int)DN_RasNotifyCode.CONNECTION >> 16);
			Assert.Equal(0x11, (int)DN_RasNotifyCode.MARSHALERROR >> 16);
		}

		[Fact]
		public void StatesModesAndUserJobsKeepTheirValues()
		{
			Assert.Equal(new[] { 1, 2, 3, 4, 8 },
				new[] { (int)DN_EC_T_STATE.INIT, (int)DN_EC_T_STATE.PREOP, (int)DN_EC_T_STATE.BOOTSTRAP, (int)DN_EC_T_STATE.SAFEOP, (int)DN_EC_T_STATE.OP });
			// These states are not single bits: INIT | PREOP is 1 | 2 = 3, the value of BOOTSTRAP.
			Assert.Equal(EcDeviceState.BOOTSTRAP, EcDeviceState.INIT | EcDeviceState.PREOP);
			// OP is 8 in both enums, so casting through int keeps its name.
			Assert.Equal(DN_EC_T_STATE.OP.ToString(), ((EcDeviceState)(int)DN_EC_T_STATE.OP).ToString());
			Assert.Equal(DN_EC_PTS_STATE.ePtsStateNone, default(DN_EC_PTS_STATE));
			Assert.Equal(0, (int)DN_EC_T_CNF_TYPE.Unknown);
			Assert.Equal(2, (int)DN_EC_T_CNF_TYPE.Data);
			Assert.Equal(3, (int)DN_EC_T_DCM_MODE.MasterRefClock);
			Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { (int)EcRunMode.None, (int)EcRunMode.Local, (int)EcRunMode.RasServer, (int)EcRunMode.RasClient });
			Assert.Equal(4, (int)EcPorts.Unknown);
			Assert.Equal(3, (int)ELinkMode.RANDOM);
			for (int job = 1; job <= 7; job++)
			{
				// For every job from 1 to 7, converting either way keeps the name, so the two
				// enums share these values.
				Assert.Equal(((DN_EC_T_USER_JOB)job).ToString(), ((ECUserJob)(DN_EC_T_USER_JOB)job).ToString());
				Assert.Equal(((ECUserJob)job).ToString(), ((DN_EC_T_USER_JOB)(ECUserJob)job).ToString());
			}
		}

		[Fact]
		public void MailboxAndObjectDictionarySetsCombineAsDeclared()
		{
			// 12 is 4 | 8, so COE and FOE occupy separate bits.
			Assert.Equal(12, (int)(EMbxProtocol.COE | EMbxProtocol.FOE));
			Assert.Equal(1, (int)EMailBoxFlags.SDO_COMPLETE);
			Assert.Equal(21, (int)DN_EC_T_MBXTFER_TYPE.RAWMBX);
			Assert.Equal(DN_EC_T_MBXTFER_STATUS.Idle, default(DN_EC_T_MBXTFER_STATUS));
			Assert.Equal(DN_EC_T_COE_ODLIST_TYPE.Lengths, default(DN_EC_T_COE_ODLIST_TYPE));
			Assert.Equal(7, (int)ECoEObjCode.VARIABLE);
			// The combined value prints as the bare number 3, so ToString finds no name for it.
			Assert.Equal("3", (ECoeObEntryAccess.R_PREOP | ECoeObEntryAccess.R_SAFEOP).ToString());
			// This set's combination prints as something other than 3, so its members combine
			// differently.
			Assert.NotEqual("3", (ECoeObEntryDescInfo.OBJACCESS | ECoeObEntryDescInfo.OBJCATEGORY).ToString());
			Assert.Equal("DOMAIN", ((EDataTypes)0x000F).ToString());
			// No member has 0x000E, so it prints as decimal 14, while 0x000F is DOMAIN.
			Assert.Equal("14", ((EDataTypes)0x000E).ToString());
			Assert.Equal(5, (int)DN_EC_T_FRAME_RSPERR_TYPE.RETRY_FAIL);
			Assert.Equal(3, (int)DN_EC_T_INITCMD_ERR_TYPE.FAILED);
		}

		[Fact]
		public void FramesAndSlaveInfoNumberAfterEachExplicitValue()
		{
			Assert.Equal(12, (int)RawCmd.LRW);
			Assert.Equal(255, (int)RawCmd.EXT);
			Assert.Equal(12, (int)INFOENTRY.eIsmailbox_slave);
			Assert.Equal(22, (int)INFOENTRY.ePdsize_in2);
			Assert.Equal(34, (int)INFOENTRY.ePdsize_out3);
			Assert.Equal(45, (int)INFOENTRY.eMbx_outsize);
			Assert.Equal(51, (int)INFOENTRY.eEscType);
			// Two members share one value, so they compare equal.
			Assert.Equal(ECESCType.ESC10, ECESCType.ESC20);
			Assert.Equal(130, (int)ECESCType.NETX5);
		}
	}
}
