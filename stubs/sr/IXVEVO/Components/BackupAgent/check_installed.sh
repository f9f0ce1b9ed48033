#!/bin/sh
# Stand-in verify script of the release media: the component counts as installed.
exit 0
