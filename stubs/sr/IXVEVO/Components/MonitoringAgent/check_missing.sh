#!/bin/sh
# Stand-in verify script of the release media: the component counts as not installed.
exit 1
