/*
 * Implements ILogHandler by passing each formatted message and each exception straight on to
 * Unity's global logger.
 */
using UnityEngine;
using System;

public class MyLogHandler : ILogHandler {

	public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args) {
		Debug.unityLogger.logHandler.LogFormat(logType, context, format, args);
	}

	public void LogException(Exception exception, UnityEngine.Object context) {
		Debug.unityLogger.LogException (exception, context);
	}
}
